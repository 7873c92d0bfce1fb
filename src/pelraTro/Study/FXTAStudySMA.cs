/*
 * Computes a simple moving average over chart bars and shows it as a colored line in the main
 * chart rather than an extra panel. The instance Compute copies the raw data and interval under
 * m_lock, runs a static calculation outside the lock, then either splices the recomputed tail into
 * the existing result set or replaces it, and finally pushes each value with its bar timestamp
 * through UpdateValue. SetParameter supplies Interval and Color before Compute reads them. The
 * three static overloads share one windowed loop and differ only in where each bar's value comes
 * from.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using zalviVo;
using static zalviVo.FXChartConst;
using pelraTro.Data;
using pelraTro.Util;

namespace pelraTro.Study
{
	public class FXTAStudySMA : FXTAStudy
	{
		public FXTAStudySMA(FXChart chart) : base(chart)
		{
		}

		private int Interval;
		private Color Color { get; set; }

		public override FXTAParameter[] RequiredParameter()
		{
			// The order here is relied on by SetParameter, which reads index 0 as the interval and
			// index 1 as the color.
			FXTAParameter[] param = new FXTAParameter[2];
			param[0] = new FXTAParameter("SMA Interval", FXTAParameter.ValueType.INTERVAL, 10);
			param[1] = new FXTAParameter("SMA Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(0xff, 0xff, 0x00, 0x00));
			return param;
		}

		public override void SetParameter(FXTAParameter[] param)
		{
			base.SetParameter(param);
			Color = param[1].GetColor();
			Interval = param[0].GetInterval();
		}

		public override void UpdateParameter(FXTAParameter[] param)
		{
			base.UpdateParameter(param);

			// Re-applies the stored color to the existing line so a color change shows without
			// recomputing values.
			m_resultSet.Color = Color;
			chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
		}

		public override bool IsShowInExtraPanel()
		{
			return false;
		}

		protected override bool IsUseMaxMinCustomLabel()
		{
			return true;
		}

		protected override bool IsFixedDecimalPlaces()
		{
			return false;
		}

		protected override int GetDecimalPlacesAdjustment()
		{
			return 1;
		}

		public override string GetName()
		{
			return "Simple Moving Average - SMA";
		}

		public override string GetShortName()
		{
			return "SMA";
		}

		public override void Compute(int startIdx)
		{
			SetDecimalFormatPattern();
			// get the current no of decimals to set it out for value display on chart
			SetDecimalPlace(GetPriceDecimalPlaces());

			List<FXChartData> rawdata = null;
			int interval;

			// Only the data reference and interval are taken under the lock, so the averaging
			// itself runs without holding it.
			lock (m_lock)
			{
				// get data from the given rawdatasource (ChartDetail)
				rawdata = RawData;
				interval = Interval;
			}

			FXTAResult result = Compute(rawdata, interval, startIdx);

			lock (m_lock)
			{
				if (result != null && result.resultSets.Length > 0)
				{
					List<double?> resultValues = result.resultSets[0];

					// For live update, remove the previous last records and append the recomputed ones
					if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
					{
						// Live update: with 100 stored values and startIdx 98, the last 2 are
						// dropped and entries 98 onward of the new result are appended; the new
						// result holds nulls before startIdx, so only its tail is usable.
						m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
						m_resultSet.AddRange(resultValues.GetRange(startIdx, resultValues.Count - startIdx));
					}
					else
					{
						// Full recompute: the old set is taken out of ListResult before the new
						// one is added, so the chart keeps a single SMA line.
						ListResult.Remove(m_resultSet);
						m_resultSet = new FXTAStudyResult(Identifier, resultValues, Color, default(FXChartType), "");
						ListResult.Add(m_resultSet);
					}
				}

				if (m_resultSet != null)
				{
					// Bounded by both lengths so a result longer or shorter than the bar list
					// cannot index past either.
					for (int i = 0; i < m_resultSet.Count() && i < rawdata.Count; i++)
					{
						this.UpdateValue(i, m_resultSet.ValueAt(i), rawdata[i].Timestamp);
					}
				}
			}
		}

		/// <summary>
		/// Averages the close price over the current bar and the interval-1 bars before it. Example
		/// with interval 3 and closes 1, 2, 3, 4: the result is null, null, 2, 3. Entries before
		/// interval-1 or before startIdx stay null, as does any window containing a null bar.
		/// </summary>
		public static FXTAResult Compute(List<FXChartData> dataset, int interval, int startIdx = 0)
		{
			int dataLength = dataset.Count;

			if (dataLength == 0)
			{
				return null;
			}

			List<double?> valueMa = new List<double?>(dataLength);
			valueMa.AddRange(Enumerable.Repeat<double?>(null, dataLength));

			for (int i = startIdx; i < dataLength; i++)
			{
				if (i >= interval - 1)
				{
					double sum = 0;
					bool validData = true;

					for (int j = 0; j < interval; j++)
					{
						FXChartData data = dataset[i - j];

						if (data == null)
						{
							validData = false;
							break;
						}

						sum += data.Close.Value;
					}

					if (validData)
					{
						sum = RoundDouble(sum / (double)interval);
						valueMa[i] = sum;
					}
				}
			}

			return new FXTAResult { resultSets = new List<double?>[] { valueMa } };
		}

		/// <summary>
		/// Same window and rounding as the close-price overload, but each bar's value comes from
		/// the applied price via the helper.
		/// </summary>
		public static FXTAResult Compute(List<FXChartData> dataset, int interval, StudyCalculationPrice applied_price, int startIdx = 0)
		{
			int dataLength = dataset.Count;

			if (dataLength == 0)
			{
				return null;
			}

			List<double?> valueMa = new List<double?>(dataLength);
			valueMa.AddRange(Enumerable.Repeat<double?>(null, dataLength));

			for (int i = startIdx; i < dataLength; i++)
			{
				if (i >= interval - 1)
				{
					double sum = 0;
					bool validData = true;

					for (int j = 0; j < interval; j++)
					{
						FXChartData data = dataset[i - j];

						if (data == null)
						{
							validData = false;
							break;
						}

						sum += pelraTro.Util.Helper.GetDataFromChartData(data, applied_price);
					}

					if (validData)
					{
						sum = RoundDouble(sum / (double)interval);
						valueMa[i] = sum;
					}
				}
			}

			return new FXTAResult { resultSets = new List<double?>[] { valueMa } };
		}

		/// <summary>
		/// Averages a list of nullable values, such as another study's output; a window holding any
		/// missing value leaves that entry null.
		/// </summary>
		public static FXTAResult Compute(List<double?> dataset, int interval, int startIdx)
		{
			int dataLength = dataset.Count;

			if (dataLength == 0)
			{
				return null;
			}

			List<double?> valueMa = new List<double?>(dataLength);
			valueMa.AddRange(Enumerable.Repeat<double?>(null, dataLength));

			for (int i = startIdx; i < dataLength; i++)
			{
				if (i >= interval - 1)
				{
					double sum = 0;
					bool validData = true;

					for (int j = 0; j < interval; j++)
					{
						double? data = dataset[i - j];

						if (!data.HasValue)
						{
							validData = false;
							break;
						}

						sum += data.Value;
					}

					if (validData)
					{
						sum = RoundDouble(sum / (double)interval);
						valueMa[i] = sum;
					}
				}
			}

			return new FXTAResult { resultSets = new List<double?>[] { valueMa } };
		}
	}
}
