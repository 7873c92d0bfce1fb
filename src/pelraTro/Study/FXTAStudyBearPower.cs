/*
 * Computes a Bear Power histogram for an extra chart panel: the lowest Low over the last Interval
 * bars minus an EMA of the closing price. The instance Compute snapshots RawData and Interval
 * under m_lock and runs the static Compute on the full dataset. It then either replaces the stored
 * result or splices in the new tail from startIdx. Afterwards it pushes every value to the chart
 * and refreshes the axis labels.
 */
using zalviVo.ChartDetail;
using zalviVo.ChartSeries;
using pelraTro.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using zalviVo;
using static zalviVo.FXChartConst;

namespace pelraTro.Study {
	/// Indicator: Bear Power
	public class FXTAStudyBearPower : FXTAStudy {
		public FXTAStudyBearPower(FXChart chart) : base(chart)
		{
		}

		private int Interval;
		private Color Color;

		/// <summary>
		/// SetParameter reads these by index, so their order must stay as is. The defaults are an
		/// interval of 13 and opaque red.
		/// </summary>
		public override FXTAParameter[] RequiredParameter() {
			FXTAParameter[] ftaParam = new FXTAParameter[2];
			ftaParam[0] = new FXTAParameter("Interval", FXTAParameter.ValueType.INTERVAL, 13);
			ftaParam[1] = new FXTAParameter("Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
			return ftaParam;
		}

		public override void SetParameter(FXTAParameter[] param) {
			base.SetParameter(param);
			// The indices must match the order in RequiredParameter: 0 is the interval and 1 is
			// the color.
			Color = param[1].GetColor();
			Interval = param[0].GetInterval();
		}

		public override void UpdateParameter(FXTAParameter[] param) {
			base.UpdateParameter(param);
			// This dereferences m_resultSet, so it expects Compute to have already created the
			// result.
			m_resultSet.Color = Color;
			chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
		}

		public override string GetName() {
			return "Bear Power";
		}

		public override string GetShortName() {
			return "Bear Power";
		}

		public override bool IsShowInExtraPanel() {
			return true;
		}

		protected override bool IsUseMaxMinCustomLabel() {
			return true;
		}

		protected override bool IsFixedDecimalPlaces() {
			return false;
		}

		protected override int GetDecimalPlacesAdjustment() {
			return 0;
		}

		public override void Compute(int startIdx) {
			SetDecimalFormatPattern();
			SetDecimalPlace(GetPriceDecimalPlaces());

			List<FXChartData> dataset;
			int interval;
			// Both values are copied under the lock so the calculation can run outside it on a
			// consistent pair.
			lock (m_lock) {
				dataset = RawData;
				interval = Interval;
			}

			// Calc
			FXTAResult outArg = FXTAStudyBearPower.Compute(dataset, interval, startIdx, FXTAStudy.StudyCalculationPrice.CLOSE);
			// Register
			//--------------------------------------------------------------------------
			lock (m_lock) {
				if (outArg != null && outArg.resultSets.Length > 0) {
					List<double?> resultSet = outArg.resultSets[0];
					// If startIdx <= 0 then clear buff
					if (m_resultSet == null || startIdx <= 0 || m_resultSet.Count() < startIdx) {
						ListResult.Remove(m_resultSet);
						m_resultSet = new FXTAStudyResult(Identifier, resultSet, Color, FXChartType.HISTOGRAM, "");
						ListResult.Add(m_resultSet);
					} else {
						// Remove exceeded data
						m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
						m_resultSet.AddRange(resultSet.GetRange(startIdx, resultSet.Count - startIdx));
					}
				}

				if (m_resultSet != null) {
					// Update for Latest Tick
					// ---------------------------------------------------------------------------
					for (int currentIdx = 0; currentIdx < m_resultSet.Count() && currentIdx < dataset.Count; currentIdx++) {
						UpdateValue(currentIdx, m_resultSet.ValueAt(currentIdx), dataset[currentIdx].Timestamp);
					}
				}
			}
			UpdateAxisCustomLabel();
		}

		protected override void UpdateAxisCustomLabel() {
			if (chartDetail != null) {
				FXSeries series = chartDetail.GetSeriesByIdentifier(Identifier);
				if (series == null) {
					return;
				}
				double max = series.Max;
				double min = series.Min;
				double num = 0.0;
				// The custom labels mark the series maximum, minimum and zero line.
				this.ListAxisLabels = new List<double>(){
					max,
					min,
					num
				};
				base.UpdateAxisCustomLabel();
			}
		}

		public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx, FXTAStudy.StudyCalculationPrice appliedPrice = FXTAStudy.StudyCalculationPrice.CLOSE) {
			int count = dataset.Count;
			if (count == 0) {
				return null;
			}
			// The EMA always covers the whole dataset, starting at index 0.
			List<double?> value = FXTAStudyEMA.Compute(dataset, interval, 0, -1.0, appliedPrice).resultSets[0];
			List<double?> list = new List<double?>();
			double num = double.MaxValue;
			for (int i = 0; i < count; i++) {
				// With interval 13, indices 0–12 stay null. Index 13 takes the minimum Low of bars
				// 1–13.
				if (i < interval) {
					list.Add(null);
				} else {
					for (int j = 0; j < interval; j++) {
						num = Math.Min(num, dataset[i - j].Low.Value);
					}
					list.Add(num);
					// The running minimum is reset so each window starts fresh.
					num = double.MaxValue;
				}
			}
			List<double?> list2 = new List<double?>();
			double num2 = 0.0;
			for (int l = 0; l < count; l++) {
				if (!list[l].HasValue || !value[l].HasValue) {
					list2.Add(null);
				} else {
					// A lowest Low of 1.1000 against an EMA of 1.1050 gives -0.0050.
					num2 = list[l].Value - value[l].Value;
					list2.Add(num2);
				}
			}
			return new FXTAResult {
				resultSets = new List<double?>[]{
					list2
				}
			};
		}
	}
}
