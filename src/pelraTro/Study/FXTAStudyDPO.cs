using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using zalviVo;
using IntArray = System.Collections.Generic.List<System.Int32>;
using DoubleArray = System.Collections.Generic.List<System.Nullable<double>>;
using pelraTro.Data;

namespace pelraTro.Study
{
	/// <summary>Detrended Price Oscillator</summary>
	public class FXTAStudyDPO : FXTAStudy
	{
		public FXTAStudyDPO(FXChart chart) : base(chart)
		{
		}

		#region Parameter
		private int Interval;
		private Color Color;
		/// <date>2015/12/06</date>
		/// <summary>
		/// Gets the required parameter for Study
		/// </summary>
		/// <returns>Array of FXTAParameter</returns>
		public override FXTAParameter[] RequiredParameter()
		{
			FXTAParameter[] param = new FXTAParameter[2];
			param[0] = new FXTAParameter("DPO Interval", FXTAParameter.ValueType.INTERVAL, 10);
			param[1] = new FXTAParameter("DPO Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
			return param;
		}

		/// <date>2015/12/06</date>
		/// <summary>
		/// Sets the parameter - *see <see cref="ChartIndicator.SetParameter(FXTAParameter[] param)"/> for description
		/// </summary>
		/// <param name="param">Array of FXTAParameter</param>
		public override void SetParameter(FXTAParameter[] param)
		{
			base.SetParameter(param);
			Color col = param[1].GetColor();
			int interval = param[0].GetInterval();
			Interval = interval;
			Color = col;
		}

		/// <date>2015/12/06</date>
		/// <summary>
		/// Updates chart's parameter - *see <see cref="ChartIndicator.UpdateParameter(FXTAParameter[] param)"/> for description
		/// </summary>
		/// <param name="param">Array of FXTAParameter</param>
		public override void UpdateParameter(FXTAParameter[] param)
		{
			base.UpdateParameter(param);
			// The colour stored by SetParameter is applied to the existing series and to the
			// chart.
			m_resultSet.Color = Color;
			chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
		}

		#endregion

		#region public Methods
		/// <date>2015/12/06</date>
		/// <returns>Study's name</returns>
		public override string GetName()
		{
			return "Detrended Price Oscillator - DPO";
		}

		/// <date>2015/12/06</date>
		/// <returns>Study's short name</returns>
		public override string GetShortName()
		{
			return "DPO";
		}

		/// <date>2015/12/06</date>
		/// <returns>Whether to be displayed in the another panel</returns>
		public override bool IsShowInExtraPanel()
		{
			return true;
		}

		#endregion
		#region Override Methods
		/// <summary>Whether Max/Min Value to be indicated in the Integrated or to be indicated in the Category</summary>
		protected override bool IsUseMaxMinCustomLabel()
		{
			return true;
		}
		/// <date>2015/12/06</date>
		/// <returns>Whether to fix the digits after the decimal point, <c>true</c> if fix</returns>
		protected override bool IsFixedDecimalPlaces()
		{
			return false;
		}

		/// <date>2015/12/06</date>
		/// <returns>decimal place</returns>
		/// <remarks>configure  the priority for displaying</remarks>
		protected override int GetDecimalPlacesAdjustment()
		{
			return 1;
		}
		#endregion

		/// <date>2015/12/06</date>
		/// <param name="startIdx">Lowest index of loaded data</param>
		/// <remarks>calculate the value *see <see cref="AbstractIndicator"/> for description</remarks>
		public override void Compute(int startIdx)
		{
			SetDecimalFormatPattern();
			SetDecimalPlace(GetPriceDecimalPlaces());

			List<FXChartData> dataset = null;
			int interval;
			// The data and interval are read under the lock, but the computation runs outside it
			// so that long calculations do not block other threads.
			lock (m_lock)
			{
				dataset = RawData;
				interval = this.Interval;
			}
			FXTAResult result = Compute(dataset, interval, startIdx);

			lock (m_lock)
			{
				if (result != null && result.resultSets.Length > 0)
				{
					DoubleArray array = result.resultSets[0];
					// Incremental path: keep the stored values below startIdx and replace the tail
					// with the newly computed values. It needs an existing result at least
					// startIdx long; otherwise the whole series is rebuilt.
					if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
					{
						m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
						m_resultSet.AddRange(array.GetRange(startIdx, array.Count - startIdx));
					}
					else
					{
						// The old result is removed before the new one is added so that the chart
						// holds only one DPO series.
						ListResult.Remove(m_resultSet);
						m_resultSet = new FXTAStudyResult(Identifier, array, Color, FXChartConst.FXChartType.LINE, "");
						ListResult.Add(m_resultSet);
					}
				}

				if (m_resultSet != null)
				{
					for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
					{
						// All values are pushed again, not just the new ones, and each one is
						// paired with the timestamp of its bar.
						if (dataset[i] == null)
						{
							continue;
						}
						UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
					}
				}
			}
		}

		/// <date>2015/12/06</date>
		/// <param name="dataset">List of FXChartData</param>
		/// <param name="interval">Chart's Interval</param>
		/// <param name="startIdx">Lowest index of loaded data</param>
		/// <remarks>*see <see cref="AbstractIndicator"/> for description</remarks>
		public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx)
		{
			int size = dataset.Count;
			if (size == 0)
			{
				return null;
			}
			DoubleArray array = new DoubleArray();
			// Every slot starts as null so that indexes line up with dataset; bars that cannot be
			// computed remain null.
			array.AddRange(Enumerable.Repeat<double?>(null, size));
			DoubleArray simple;

			// The moving average is read roundDay bars back: interval 10 gives 10 / 2 + 1 = 6, so
			// bar i uses the average ending at bar i - 6.
			int roundDay = interval / 2 + 1;
			// The average is recomputed from roundDay bars before startIdx, because the loop below
			// reads simple[i - roundDay] for the first recomputed bar.
			simple = FXTAStudySMA.Compute(dataset, interval, Math.Max(startIdx - roundDay, 0)).resultSets[0];
			// Bars before roundDay have no shifted average to subtract and stay null, as do bars
			// before startIdx, which are not copied into the stored result.
			for (int i = Math.Max(startIdx, roundDay); i < size; i++)
			{
				if (dataset[i] == null)
				{
					continue;
				}
				if (simple[i - roundDay] == null)
				{
					continue;
				}
				array[i] = dataset[i].Close - simple[i - roundDay];
			}
			FXTAResult result = new FXTAResult();
			result.resultSets = new DoubleArray[] { array };

			return result;
		}
	}
}
