/*
 * Holds chart output as arrays of series, either nullable doubles or range points, and moves a
 * series sideways in place while keeping its length. Shift chooses the series kind by result type
 * and one series by index, or every series when the index is -1, then hands each list to the
 * list-level helper.
 */
using System;
using System.Collections.Generic;
using pelraTro.Data;
using zalviVo;

namespace pelraTro.Study {
	public class FXTAResult
	{
		List<double?>[] m_resultSets;
		List<FXRangeChartData>[] m_resultSetsRange;
		public List<double?>[] resultSets {
			get {
				return m_resultSets;
			}
			set {
				m_resultSets = value;
			}
		}
		public List<FXRangeChartData>[] resultSetsRange {
			get {
				return m_resultSetsRange;
			}
			set {
				m_resultSetsRange = value;
			}
		}
		#region Method

		public void Shift(FXTAStudyResult.FXTAResultType type, int resultSetIndex, int shift, double? nullData = null)
		{
			if (type == FXTAStudyResult.FXTAResultType.RESULT_DOUBLE) {
				if (resultSetIndex == -1) {
					foreach (List<double?> listData in resultSets) {
						Shift (listData, shift, nullData);
					}
				} else {
					Shift (resultSets [resultSetIndex], shift, nullData);
				}
			} else if(type == FXTAStudyResult.FXTAResultType.RESULT_RANGE) {
				if (resultSetIndex == -1) {
					foreach (List<FXRangeChartData> listRangeData in resultSetsRange) {
						ShiftRange (listRangeData, shift, nullData);
					}
				} else {
					ShiftRange (resultSetsRange [resultSetIndex], shift, nullData);
				}
			}
		}

		/// <summary>
		/// A positive shift drops the last items and pads the front: [a,b,c,d] shifted by 2 becomes
		/// [n,n,a,b]; a shift of -1 gives [b,c,d,n], with n being nullData. A shift larger than the
		/// list length makes RemoveRange throw.
		/// </summary>
		void Shift(List<double?> listData, int shift, double? nullData)
		{
			if (shift == 0) {
				return;
			}
			int count = Math.Abs(shift);
			List<double?> extraData = new List<double?>(count);
			for (int i = 0; i < count; i++) {
				extraData.Add (nullData);
			}
			if (shift > 0) {
				listData.RemoveRange (listData.Count - shift, shift);
				listData.InsertRange (0, extraData);
				return;
			} else if (shift < 0) {
				listData.RemoveRange (0, count);
				listData.AddRange (extraData);
				return;
			}

			return;
		}

		/// <summary>
		/// Same movement as the double version, but gaps are always filled with null and nullData
		/// is ignored.
		/// </summary>
		void ShiftRange(List<FXRangeChartData> listRangeData, int shift, double? nullData)
		{
			if (shift == 0) {
				return;
			}
			int count = Math.Abs(shift);
			List<FXRangeChartData> extraData = new List<FXRangeChartData>(count);
			for (int i = 0; i < count; i++) {
				extraData.Add (null);
			}
			if (shift > 0) {
				listRangeData.RemoveRange (listRangeData.Count - shift, shift);
				listRangeData.InsertRange (0, extraData);
				return;
			} else if (shift < 0) {
				listRangeData.RemoveRange (0, count);
				listRangeData.AddRange (extraData);
				return;
			}

			return;
		}
		#endregion
	}
}
