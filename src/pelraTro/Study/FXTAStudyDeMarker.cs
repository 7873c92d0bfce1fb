/*
 * Computes a DeMarker oscillator from chart bars and shows it as a study in its own panel. For
 * each bar it takes how far the high rose and how far the low fell against the previous bar. It
 * smooths both with a moving average over Interval bars and returns 100 * head / (head + tail).
 * The instance Compute copies RawData and Interval under m_lock and runs the static Compute
 * outside the lock. It then takes the lock again to splice or replace the stored result, push each
 * value through UpdateValue and refresh the axis labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using pelraTro.Data;
using zalviVo.ChartSeries;
using static zalviVo.FXChartConst;

namespace pelraTro.Study
{
    public class FXTAStudyDeMarker : FXTAStudy
    {
        public FXTAStudyDeMarker(zalviVo.FXChart chart) : base(chart)
        {
        }

        private Int32 Interval;
        private Color Color;

        public override FXTAParameter[] RequiredParameter()
        {
            // Parameter order matters: SetParameter reads Interval from index 0 and Color from
            // index 1, so the two methods must stay in step.
            FXTAParameter[]  p1=new FXTAParameter[2];
            p1[0] = new FXTAParameter("Interval", FXTAParameter.ValueType.INTERVAL, 14);
            p1[1] = new FXTAParameter("Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(255, 255, 0, 0));
            return p1;
        }
        public override void SetParameter(FXTAParameter[] param)
        {
            base.SetParameter(param);

            // Must run before Compute, since Compute reads the Interval field and a new result set
            // takes the Color field.
            Interval = param[0].GetInterval();
            Color = param[1].GetColor();
        }

        public override void UpdateParameter(FXTAParameter[] param)
        {
            base.UpdateParameter(param);

            // Uses the Color field, not param, and dereferences m_resultSet without a null check,
            // so a result set must already exist.
            m_resultSet.Color = Color;
            chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
        }


        public override String GetName()
        {
            return "DeMarker Indicator - DeM";
        }

        public override String GetShortName()
        {
            return "DeM";
        }

        public override Boolean IsShowInExtraPanel()
        {
            return true;
        }

        protected override Boolean IsUseMaxMinCustomLabel()
        {
            return true;
        }

        protected override Boolean IsFixedDecimalPlaces()
        {
            return true;
        }

        protected override int GetDecimalPlacesAdjustment()
        {
            return 0;
        }

        public override void Compute(int startIdx)
        {
            List<zalviVo.FXChartData> dataset;
            int interval;
            FXTAResult p1;

            SetDecimalFormatPattern();
            SetDecimalPlace(GetPriceDecimalPlaces());

            lock (m_lock)
            {
                // Snapshot under the lock so the possibly slow calculation below runs without
                // holding m_lock.
                dataset = this.RawData;
                interval = Interval;
            }

            // The smoothing is always SMA here, even though the static method also supports EMA.
            p1 = FXTAStudyDeMarker.Compute(dataset, interval, startIdx,  FXTAStudy.StudyMovingAverageMethod.SMA);

            lock (m_lock)
            {
                if (p1 != null && p1.resultSets.Length > 0)
                {
                    var p2 = p1.resultSets[0];

                    // Incremental path keeps stored values before startIdx and replaces the rest
                    // with fresh ones. Example: 100 stored values and startIdx 95 remove 5 and
                    // append p2[95..]. p2 has one entry per dataset bar, so the GetRange call
                    // needs startIdx <= dataset.Count.
                    if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
                    {
                        m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
                        m_resultSet.AddRange(p2.GetRange(startIdx, p2.Count - startIdx));
                    }
                    else
                    {
                        // Full rebuild when startIdx is 0, no result exists yet, or the stored
                        // result is shorter than startIdx.
                        this.ListResult.Remove(this.m_resultSet);
                        m_resultSet = new FXTAStudyResult(this.Identifier, p2, this.Color, default(zalviVo.FXChartConst.FXChartType), "");
                        this.ListResult.Add(this.m_resultSet);
                    }
                }

                if (m_resultSet != null)
                {
                    // Re-pushes every value from index 0, not only from startIdx, stopping at the
                    // shorter of the two lists; null bars are skipped.
                    for (int tempIdx = 0; tempIdx < m_resultSet.Count() && tempIdx < dataset.Count; tempIdx++)
                    {
                        if (dataset[tempIdx] == null)
                            continue;
                        UpdateValue(tempIdx, m_resultSet.ValueAt(tempIdx), dataset[tempIdx].Timestamp);
                    }
                }
            }

            UpdateAxisCustomLabel();
        }


        protected override void UpdateAxisCustomLabel()
        {
            double oMax, oMin;

            if (chartDetail == null)
                return;

            FXSeries series = chartDetail.GetSeriesByIdentifier(Identifier);

            if (series == null)
                return;

            oMax = series.Max;
            oMin = series.Min;

            // Custom labels mark the series maximum, the series minimum and zero.
            ListAxisLabels = new List<double>() { oMax, oMin, 0 };

            
            base.UpdateAxisCustomLabel();
        }

        // high-low areas
        public static FXTAResult Compute(List<zalviVo.FXChartData> dataset, int interval, int startIdx = 0, FXTAStudy.StudyMovingAverageMethod MAMethod = FXTAStudy.StudyMovingAverageMethod.SMA)
        {
            // Returns null for an empty dataset; otherwise one result set whose indices match the
            // dataset's.
            int datasetSize = dataset.Count;
            if (datasetSize == 0)
            {
                return null;
            }

            List<zalviVo.FXChartData> listHeadArea = new List<zalviVo.FXChartData>();
            List<zalviVo.FXChartData> listTailArea = new List<zalviVo.FXChartData>();
            
            if (datasetSize > 0)
            {
                // Bar 0 has no previous bar, so it gets zero movement; this keeps both lists
                // index-aligned with dataset.
                listHeadArea.Add(new FXTATempData(0, 0, 0, 0, 0 ));
                listTailArea.Add(new FXTATempData(0, 0, 0, 0, 0 ));
            }


            double currHeadDiff;
            double currTailDiff;

            for (int i = 1; i < datasetSize; i++)
            {
                zalviVo.FXChartData currData = dataset[i - 1];
                zalviVo.FXChartData nextData = dataset[i];

                // A null bar on either side gives zero for both sides, so a gap adds no movement
                // to the averages.
                if (currData == null || nextData == null)
                {
                    listHeadArea.Add(new FXTATempData(0, 0, 0, 0, 0));
                    listTailArea.Add(new FXTATempData(0, 0, 0, 0, 0));
                    continue;
                }

        
                // high (i) - high (i-1) : if > 0 

                currHeadDiff = nextData.High.Value - currData.High.Value;

                // Only rises count. Example: high 1.2050 then 1.2080 gives 0.0030; a falling high
                // gives 0.
                if (currHeadDiff <= 0)
                {
                    currHeadDiff = 0;
                }

                listHeadArea.Add(new FXTATempData(0, 0, 0, 0, currHeadDiff));


                // low (i-1) - low (i)  : if > 0 

                currTailDiff = currData.Low.Value - nextData.Low.Value;

                // Only falls count. Example: low 1.2000 then 1.1990 gives 0.0010; a rising low
                // gives 0.
                if (currTailDiff <= 0)
                {
                    currTailDiff = 0;
                }

                listTailArea.Add(new FXTATempData(0, 0, 0, 0, currTailDiff));

            } 

 

            // MAMethod moving average of head/tail            
            List<double?> listMAHead;
            List<double?> listMATail;

            // Unknown methods fall back to SMA, so listMAHead and listMATail are always assigned.
            switch (MAMethod)
            {
                case StudyMovingAverageMethod.EMA:
                    listMAHead = FXTAStudyEMA.Compute(listHeadArea, interval, 0, -1).resultSets[0];
                    listMATail = FXTAStudyEMA.Compute(listTailArea, interval, 0, -1).resultSets[0];
                    break;

                case StudyMovingAverageMethod.SMA:
                    listMAHead = FXTAStudySMA.Compute(listHeadArea, interval, 0).resultSets[0];
                    listMATail = FXTAStudySMA.Compute(listTailArea, interval, 0).resultSets[0];
                    break;
                default:
                    listMAHead = FXTAStudySMA.Compute(listHeadArea, interval, 0).resultSets[0];
                    listMATail = FXTAStudySMA.Compute(listTailArea, interval, 0).resultSets[0];
                    break;
            }


            List<double?> listDeMarker = new List<double?>();
            for (int i = 0; i < dataset.Count; i++)
            {
                double? maHead = listMAHead[i];
                double? maTail = listMATail[i];

                // A bar with no average on either side gets a null output rather than a number.
                if (!maTail.HasValue || !maHead.HasValue)
                {
                    listDeMarker.Add(null);
                    continue;                    
                }

                var sum = maHead + maTail;

                // Zero on both sides means no movement in the window; null avoids dividing by
                // zero.
                if (sum == 0 && sum.HasValue)
                {
                    listDeMarker.Add(null);
                }
                else
                {
                    // Both averages are non-negative, so the result lies between 0 and 100.
                    // Example: maHead 0.0006 and maTail 0.0002 give 100 * 0.0006 / 0.0008 = 75.
                    listDeMarker.Add( 100.00 * ( maHead / (maHead + maTail) ) );
                }
                
            }


            FXTAResult result = new FXTAResult();
            // A single result set; the instance Compute reads it as resultSets[0].
            result.resultSets = new List<double?>[] { listDeMarker };


            return result;
        }
    }
}
