/*
 * Computes the Accelerator/Decelerator oscillator for a chart and shows it as a line series in its
 * own panel. The static Compute takes the difference of two median-price moving averages. It then
 * subtracts a moving average of that difference from it. The instance Compute copies the raw data
 * and intervals under m_lock, runs the static calculation outside the lock, and merges the result
 * back under the lock. The merge either replaces only the tail from startIdx or rebuilds the whole
 * result set. Parameters are read by position, so RequiredParameter, SetParameter and
 * UpdateParameter must keep the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Runtime.CompilerServices;

using zalviVo;
using zalviVo.ChartDetail;
using zalviVo.ChartSeries;

using pelraTro.Data;

namespace pelraTro.Study
{
    public class FXTAStudyAC : FXTAStudy
    {
        public FXTAStudyAC(FXChart chart) : base(chart)
        {
        }

        /// <summary>
        /// Read under m_lock in Compute so one calculation uses one consistent pair; Interval1 also
        /// sets the length of the average taken over the difference values.
        /// </summary>
        private int Interval1;
        private int Interval2;
        private Color Color;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FXTAParameter[] RequiredParameter()
        {
            // Defaults are 5 and 34 bars and opaque gray; SetParameter and UpdateParameter read
            // index 0, 1 and 2 in this order.
            return (new FXTAParameter[] { 
                new FXTAParameter("First Median Interval", FXTAParameter.ValueType.INTERVAL, 5),
                new FXTAParameter("Second Median Interval", FXTAParameter.ValueType.INTERVAL, 34),
                new FXTAParameter("Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 128, 128, 128))
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);
            Interval1 = param[0].GetInterval();
            Interval2 = param[1].GetInterval();
            Color = param[2].GetColor();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);
            Interval1 = param[0].GetInterval();
            Interval2 = param[1].GetInterval();
            // Recolors the existing series in place and sends the color to the chart without
            // recomputing any values.
            this.m_resultSet.Color = param[2].GetColor();
            this.chartDetail.UpdateChartColor(this.m_resultSet.Identifier, this.m_resultSet.Color);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetName()
        {
            return "Accelerator/Decelerator Oscillator - AC";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
	    public override string GetShortName()
        {
            return "AC";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
	    public override bool IsShowInExtraPanel()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
	    protected override bool IsUseMaxMinCustomLabel()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool IsFixedDecimalPlaces()
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override int GetDecimalPlacesAdjustment()
        {
            return 2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Compute(int startIdx)
        {
            List<FXChartData> dataset;
            int interval1;
            int interval2;
            
            FXTAResult calRes;

            this.SetDecimalFormatPattern();
            this.SetDecimalPlace(GetPriceDecimalPlaces());

	        // Only the copy is taken under the lock; the heavier calculation in the next step runs
	        // without holding it.
	        lock (m_lock)
		    {
			    dataset = RawData;
			    interval1 = Interval1;
			    interval2 = Interval2;
			}
            calRes = Compute(dataset, interval1, interval2, startIdx);

		    lock (m_lock)
		    {
			    if (calRes != null && calRes.resultSets.Length > 0)
			    {
                    List<double?> values = calRes.resultSets[0];
				    // Incremental path: with 100 stored values and startIdx 98, values 98 and 99
				    // are removed and replaced by entries 98 onward of the new list, leaving
				    // earlier values untouched.
				    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
				    {
					    m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        this.m_resultSet.AddRange(values.GetRange(startIdx, values.Count - startIdx));
				    }
				    else
				    {
                        // Full rebuild when there is no result yet, startIdx is 0, or the stored
                        // list is shorter than startIdx; the old set is removed from ListResult
                        // first so only the new one is listed.
                        this.ListResult.Remove(m_resultSet);
		                this.m_resultSet = new FXTAStudyResult(
                            this.Identifier, 
                            values, 
                            this.Color, 
                            FXChartConst.FXChartType.LINE, "");
					    this.ListResult.Add(m_resultSet);
				    }
			    }
			    if (m_resultSet != null)
			    {
				    // Bounded by both counts so a result longer than the dataset never reads past
				    // its timestamps.
				    for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++ )
				    {
					    UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
				    }
			    }
		    }

	        this.UpdateAxisCustomLabel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
	    protected override void UpdateAxisCustomLabel()
        {
            FXSeries series;
            double lv1 = 0f;
            double lv2 = 0f;
            double min = 0f;

            if (chartDetail == null)
            {
                return;
            }
            
            series = chartDetail.GetSeriesByIdentifier(Identifier);

            if (series == null)
            {
                return;
            }

		    // Axis labels go at the series maximum, the series minimum and zero, and only when the
		    // chart and this study's series both exist.
		    lv1 = series.Max;
            lv2 = series.Min;
            min = 0f;
            this.ListAxisLabels = new List<double>() { lv1, lv2, min };

            base.UpdateAxisCustomLabel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
	    public static FXTAResult Compute(List<FXChartData> dataset, int interval1, int interval2, int startIdx)
        {
            int size = dataset.Count;
            // An empty dataset returns null, which the instance Compute treats as nothing to
            // merge.
            if (size == 0)
            {
                return null;
            }

            List<double?> outputReal = new List<double?>();

            //AO = SMA(MEDIAN PRICE,5) - SMA(MEDIAN PRICE, 34), AC = AO - SMA(AO, 5).
            List<double?> sma1Arr = FXTAStudySMA.Compute(dataset, interval1, FXTAStudy.StudyCalculationPrice.MEDIAN, startIdx).resultSets[0];
            List<double?> sma2Arr = FXTAStudySMA.Compute(dataset, interval2, FXTAStudy.StudyCalculationPrice.MEDIAN, startIdx).resultSets[0];

            List<FXChartData> tempData = new List<FXChartData>();
            for(int i=0; i<dataset.Count; i++)
            {
                // A bar where either average is missing gets zero, so the second loop later emits
                // null for it.
                if(sma1Arr[i] == null || sma2Arr[i] == null)
                {
                    tempData.Add(new FXTATempData(0,0,0,0, 0));
                }
                else
                {
                    double AO = sma1Arr[i].Value - sma2Arr[i].Value;
                    tempData.Add(new FXTATempData(0,0,0,0, AO));
                }
               
            }

            // The averaging of the difference values reuses interval1 rather than a separate
            // parameter.
            List<double?> aoSMA = FXTAStudySMA.Compute(tempData, interval1, startIdx).resultSets[0];

            for (int i = 0; i < dataset.Count; ++i )
            {
                // Any bar whose Close is zero or null is emitted as null, so a bar whose
                // difference is exactly zero also produces no value.
                if(tempData[i] == null || tempData[i].Close == 0 || tempData[i].Close == null)
                {
                    outputReal.Add(null); continue;
                }
                // Subtracts the averaged value from the bar's own value, e.g. 1.5 minus 1.2 gives
                // 0.3.
                double value = tempData[i].Close.Value - aoSMA[i].Value;
         
                outputReal.Add(value);   
            }
            
            FXTAResult result = new FXTAResult();
            result.resultSets = new List<double?>[] { outputReal };

            return result;
        }

    }

     
}
