/*
 * Computes the Commodity Channel Index (CCI) for a chart and keeps its result series in step with
 * the price data. The instance Compute snapshots the raw data and interval under m_lock, then
 * calls the static Compute with close prices. The static Compute measures how far each price sits
 * from its moving average, scaled by the window's mean absolute deviation. The instance Compute
 * then either rebuilds the stored series or replaces its tail from startIdx, and pushes every
 * value to the chart. Axis labels are refreshed last from the plotted series' max, min and zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using zalviVo;
using zalviVo.ChartSeries;
using pelraTro.Data;
using pelraTro.Util;

namespace pelraTro.Study
{
	public class FXTAStudyCCI : FXTAStudy
	{
		public FXTAStudyCCI(FXChart chart) : base(chart)
		{
		}

		private Color Color { get; set; }

		private int Interval;
		private float Constant;

		#region Overriden Methods

		public override FXTAParameter[] RequiredParameter()
		{
			return new FXTAParameter[]{
				new FXTAParameter("Interval", FXTAParameter.ValueType.INTERVAL, 20),
				new FXTAParameter("Constant", FXTAParameter.ValueType.FACTOR, 0.015f),
				new FXTAParameter("Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0))
				};
		}

		/// <summary>
		/// Reads parameters by position, so the array must keep the order RequiredParameter
		/// declares: interval, then constant, then color.
		/// </summary>
		public override void SetParameter(FXTAParameter[] param)
		{
			base.SetParameter(param);
			Color = param[2].GetColor();
			Interval = param[0].GetInterval();
			Constant = param[1].GetFactor();
		}

		public override void UpdateParameter(FXTAParameter[] param)
		{
			base.UpdateParameter (param);
			// Expects m_resultSet to exist already, which only happens after Compute has stored a
			// result.
			m_resultSet.Color = Color;
			chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
		}

		public override string GetName()
		{
			return "Commodity Channel Index - CCI";
		}

		public override string GetShortName()
		{
			return "CCI";
		}

		/// <summary>
		/// Shows the in extra panel.
		/// </summary>
		/// <returns><c>true</c>, if in extra panel was shown, <c>false</c> otherwise.</returns>
		public override bool IsShowInExtraPanel()
		{
			return true;
		}

		/// <summary>
		/// Is custom axis label exists.
		/// </summary>
		protected override bool IsUseMaxMinCustomLabel()
		{
			return true;
		}

		/// <summary>
		/// Is fixed decimal places.
		/// </summary>
		/// <returns><c>true</c>, if fixed decimal places was ised, <c>false</c> otherwise.</returns>
		protected override bool IsFixedDecimalPlaces()
		{
			return true;
		}

		/// <summary>
		/// Gets the decimal places adjustment.
		/// </summary>
		/// <returns>The decimal places adjustment.</returns>
		protected override int GetDecimalPlacesAdjustment()
		{
			return 2;
		} 

		/// <summary>
		/// Compute the specified startIdx.
		/// </summary>
		/// <param name="startIdx">Start index.</param>
		public override void Compute(int startIdx)
		{
			FXTAResult tempResult = null;
			List<FXChartData> dataset;
			int interval;

			SetDecimalFormatPattern ();
			this.SetDecimalPlace (GetPriceDecimalPlaces ());

			// Takes RawData and Interval together under the lock, so one calculation never mixes
			// data and settings from different updates.
			lock (m_lock) {
				dataset = RawData;
				interval = Interval;
			}

			// Perhitungan dengan price CLOSE diawal 
			tempResult = Compute(dataset, interval, Constant, startIdx, StudyCalculationPrice.CLOSE);

			lock (m_lock) {
				if (tempResult != null && tempResult.resultSets.Length > 0) {
					List<double?> resultSet = tempResult.resultSets[0];

					// Rebuilds the whole series when there is no earlier result, a full recompute
					// is asked for, or the old series is shorter than startIdx. Otherwise it keeps
					// the old values before startIdx. For example, with 100 old values, startIdx
					// 95 and 101 new values, it keeps 0..94 and appends new 95..100.
					if (m_resultSet == null || startIdx <= 0 || m_resultSet.Count () < startIdx) {
						ListResult.Remove (m_resultSet);
						m_resultSet = new FXTAStudyResult (Identifier, resultSet, Color);
						ListResult.Add (m_resultSet);
					} else {
						m_resultSet.RemoveRange (startIdx, m_resultSet.Count () - startIdx);
						m_resultSet.AddRange(resultSet.GetRange (startIdx, resultSet.Count - startIdx));
					}
				}

				// Update all
				if (m_resultSet != null) {
					// Indexes dataset with the result's positions, which works because the static
					// Compute returns one value per dataset entry.
					for (int i = 0; i < m_resultSet.Count (); i++) {
						UpdateValue (i, m_resultSet.ValueAt (i), dataset [i].Timestamp);
					}
				}
			}

			UpdateAxisCustomLabel ();
		}
		#endregion


		#region Override Custom Label.

		/// <summary>
		/// Updates the axis custom label.
		/// </summary>
		protected override void UpdateAxisCustomLabel()
		{
			if (chartDetail != null)
			{
				FXSeries dataSeries = chartDetail.GetSeriesByIdentifier(Identifier);

				if (dataSeries != null)
				{
					double top = dataSeries.Max;
					double bottom = dataSeries.Min;
					double mid = 0;
					// Top and bottom follow the plotted extremes, and the middle label is fixed at
					// the zero line.
					ListAxisLabels = new List<double>
					{
						top, bottom, mid
					};
					base.UpdateAxisCustomLabel();
				}
			}
		}
		#endregion

		#region Static Methods

		public static FXTAResult Compute(List<double?> typicalPrice, int interval, float constant, int startIdx)
		{
			int size = typicalPrice.Count;

			// sanity check
			if (size == 0)
			{
				return (null);
			}

			// r1 holds the moving average of the price, which becomes the centre line in the CCI
			// formula.
			var r1 = FXTAStudySMA.Compute(typicalPrice, interval, 0).resultSets[0]; //r1 = sma of typical

			var r2 = new List<double?>();
			r2.AddRange(Enumerable.Repeat<double?>(null, size));
			
			for (int i = 0; i < size; i++)
			{
				// The window runs from i-interval+1 to i. Positions below interval get no
				// deviation and so stay null in the output.
				if (i >= interval)
				{
					double avg = 0.0;
					bool flag = false;
					for (int j = 0; j < interval; j++)
					{						
						if (!typicalPrice[i-j].HasValue)
						{
							flag = false;
							break;
						}
						avg += typicalPrice[i-j].Value;
						flag = true;
					}
					
					// A null price inside the window leaves avg undivided, but the deviation loop
					// stops at the same null, so r2[i] stays null.
					if (flag)
					{
						avg /= interval;
					}
					
					double avgDev = 0.0;
					flag = false;
					for (int j = 0; j < interval; j++)
					{						
						if (!typicalPrice[i-j].HasValue) {
							flag = false;
							break;
						}
						avgDev += Math.Abs(typicalPrice[i - j].Value - avg);
						flag = true;
					}
					
					if (flag) {
						avgDev /= interval;
						r2[i] = avgDev;
					}
				}		
			}
			
			var out3 = new List<double?>();
			out3.AddRange(Enumerable.Repeat<double?>(null, size));
			
			for (int i = 0; i < size; i++)
			{
				// A window whose prices are all equal has zero deviation and is left null instead
				// of being divided by zero.
				if (typicalPrice[i].HasValue && 
				    r1[i].HasValue &&
				    r2[i].HasValue &&
				    r2[i].Value != 0)
				{
					// Example with interval 3 and prices 11, 12, 13 in the window: avg is 12 and
					// the mean deviation is 2/3. If r1 is 12, the result is (13 - 12) / (0.015 ×
					// 0.667) = 100.
					out3[i] = (typicalPrice[i].Value - r1[i].Value) 
							/ (constant * r2[i].Value);
				}
			}
			var result = new FXTAResult { resultSets = new[] { out3 } };
			return (result);
		}
		
		public static FXTAResult Compute(List<FXChartData> dataset, int interval, float constant, int startIdx = 0,
		                                 StudyCalculationPrice appliedPrice = StudyCalculationPrice.TYPICAL)
		{
			int size = dataset.Count;

			// sanity check
			if (size == 0)
			{
				return (null);
			}

			var typicalPrice = new List<double?>();
			for (int i = 0; i < size; i++)
			{
				// appliedPrice picks which field of each bar is used. It defaults to typical
				// price, but the instance Compute passes CLOSE.
				var typical= new double?(Helper.GetDataFromChartData (dataset[i], appliedPrice));
				typicalPrice.Add(typical);
			}

			return (Compute (typicalPrice, interval, constant, startIdx));
		}

		#endregion
	}
}
