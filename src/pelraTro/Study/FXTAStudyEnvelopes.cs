/*
 * Builds an envelope study: a moving average of closing prices shifted up and down by a fractional
 * ratio and drawn as two line series on the main chart. Parameters pass from the RequiredParameter
 * defaults through SetParameter into fields. Compute(int) copies those fields and the raw data
 * under m_lock and calls the static Compute to build both bands. It then either splices the
 * recomputed tail into the existing result sets or replaces them in ListResult. UpdateParameter
 * recolors both series, and Clear removes them.
 */
namespace pelraTro.Study
{
	using pelraTro.Data;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using zalviVo;
	using zalviVo.ChartDetail;
	using System.Runtime.CompilerServices;

	public class FXTAStudyEnvelopes : FXTAStudy
	{
		public FXTAStudyEnvelopes(zalviVo.FXChart chart) : base(chart)
		{
		}

		/// <summary>
		/// Holds the lower band; the upper band lives in the base class field m_resultSet.
		/// </summary>
		private FXTAStudyResult m_resultSet2;

		private int Interval1;

		/// <summary>
		/// Fractional distance of each band from the average, so 0.01 puts the bands 1% above and
		/// below it.
		/// </summary>
		private float Factor;

		private Color _UpperColor;

		private Color _LowerColor;

		private Color UpperColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _UpperColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_UpperColor = value;
			}
		}

		private Color LowerColor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _LowerColor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_LowerColor = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FXTAParameter[] RequiredParameter()
		{
			// The order matters: SetParameter reads the interval at index 0, the colors at 1 and 2
			// and the ratio at 3.
			FXTAParameter[] array = new FXTAParameter[4];
			array[0] = new FXTAParameter("Interval", FXTAParameter.ValueType.INTERVAL, 20);
			array[1] = new FXTAParameter("Upper Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
			array[2] = new FXTAParameter("Lower Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 0, 0, 255));
			array[3] = new FXTAParameter("Envelopes ratio", FXTAParameter.ValueType.FACTOR, 0.01f);
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetParameter(FXTAParameter[] param)
		{
			base.SetParameter(param);
			UpperColor = param[1].GetColor();
			LowerColor = param[2].GetColor();
			Interval1 = param[0].GetInterval();
			Factor = param[3].GetFactor();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void UpdateParameter(FXTAParameter[] param)
		{
			base.UpdateParameter(param);
			// Both series are dereferenced here, so this expects Compute to have created them
			// first.
			m_resultSet.Color = UpperColor;
			m_resultSet2.Color = LowerColor;
			chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
			chartDetail.UpdateChartColor(m_resultSet2.Identifier, m_resultSet2.Color);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetName()
		{
			return "Envelopes - ENV";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetShortName()
		{
			return "ENV";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsShowInExtraPanel()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool IsUseMaxMinCustomLabel()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool IsFixedDecimalPlaces()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override int GetDecimalPlacesAdjustment()
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Compute(int startIdx)
		{
			// Locking on this keeps whole computations from overlapping, while m_lock is held only
			// briefly around the shared fields.
			lock (this)
			{
				SetDecimalFormatPattern();
				SetDecimalPlace(GetPriceDecimalPlaces());
				List<FXChartData> dataset;
				int interval;
				float factor;
				lock (m_lock)
				{
					dataset = RawData;
					interval = Interval1;
					factor = Factor;
				}
				// The heavy work runs outside m_lock on the copied values, and this study always
				// uses closing prices with SMA.
				FXTAResult fXTAResult = Compute(dataset, interval, factor, startIdx, StudyCalculationPrice.CLOSE, StudyMovingAverageMethod.SMA);
				lock (m_lock)
				{
					if (fXTAResult != null && fXTAResult.resultSets.Length >= 2)
					{
						List<double?> list = fXTAResult.resultSets[0];
						// On the incremental path, everything from startIdx on is dropped and the
						// new tail is appended. For example, with 100 stored values and startIdx
						// 98, two are removed and list[98..] is added. Otherwise the series is
						// rebuilt under Identifier_1.
						if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
						{
							m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
							m_resultSet.AddRange(list.GetRange(startIdx, list.Count - startIdx));
						}
						else
						{
							// Removing the old series before adding the new one leaves one upper
							// series in ListResult.
							ListResult.Remove(m_resultSet);
							m_resultSet = new FXTAStudyResult(Identifier + "_1", list, UpperColor, FXChartConst.FXChartType.LINE, "Upper:");
							ListResult.Add(m_resultSet);
						}
						List<double?> list2 = fXTAResult.resultSets[1];
						if (m_resultSet2 != null && startIdx > 0 && m_resultSet2.Count() >= startIdx)
						{
							m_resultSet2.RemoveRange(startIdx, m_resultSet2.Count() - startIdx);
							m_resultSet2.AddRange(list2.GetRange(startIdx, list2.Count - startIdx));
						}
						else
						{
							ListResult.Remove(m_resultSet2);
							m_resultSet2 = new FXTAStudyResult(Identifier + "_2", list2, LowerColor, FXChartConst.FXChartType.LINE, "Lower:");
							ListResult.Add(m_resultSet2);
						}
					}
					if (m_resultSet != null)
					{
						// Only the upper band is passed to UpdateValue, bounded by the shorter of
						// the series and the data.
						for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
						{
							UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FXTAResult Compute(List<FXChartData> dataset, int interval, float factor, int startIdx, StudyCalculationPrice appliedPrice = StudyCalculationPrice.CLOSE, StudyMovingAverageMethod movingAverageMethod = StudyMovingAverageMethod.SMA)
		{
			int num = dataset.Count;
			// Empty data gives null, which the caller skips, leaving the stored series unchanged.
			if (num == 0)
			{
				return null;
			}
			List<double?> list = new List<double?>();
			List<double?> list2 = new List<double?>();
			// Filling with nulls keeps band indices aligned with dataset and leaves warm-up
			// positions without an average as null.
			list2.AddRange(Enumerable.Repeat((double?)null, num));
			List<double?> list3 = new List<double?>();
			list3.AddRange(Enumerable.Repeat((double?)null, num));
			switch (movingAverageMethod)
			{
				// Any method other than EMA falls back to SMA. The average is always computed from
				// index 0, since startIdx is not used here.
				default:
					list = FXTAStudySMA.Compute(dataset, interval, appliedPrice, 0).resultSets[0];
					break;
				case StudyMovingAverageMethod.EMA:
					list = FXTAStudyEMA.Compute(dataset, interval, 0, -1.0, appliedPrice).resultSets[0];
					break;
			}
			for (int i = 0; i < num; i++)
			{
				double? num2 = list[i];
				if (num2.HasValue)
				{
					num2 = list[i];
					double value = num2.Value;
					// For example, an average of 1.2000 with factor 0.01 gives an upper band of
					// 1.2120 and a lower band of 1.1880.
					double num3 = value * (1.0 + (double)factor);
					num2 = list[i];
					double value2 = num2.Value;
					double num4 = value2 * (1.0 - (double)factor);
					list2[i] = num3;
					list3[i] = num4;
				}
			}
			return new FXTAResult
			{
				resultSets = new List<double?>[2]
				{
					list2,
					list3
				}
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void Clear()
		{
			lock (m_lock)
			{
				ListResult.Remove(m_resultSet);
				// The field is passed by ref so the helper can change the field itself.
				FXTAStudy.ClearResultSet(ref m_resultSet);
				ListResult.Remove(m_resultSet2);
				FXTAStudy.ClearResultSet(ref m_resultSet2);
			}
		}
	}
}
