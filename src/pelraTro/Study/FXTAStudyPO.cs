/*
 * Computes a price oscillator and keeps it as a spline-area series in an extra panel. SetParameter
 * stores the values in the order RequiredParameter lists them. Compute copies the data and
 * intervals under m_lock, runs the static calculation outside the lock, then merges the result
 * back under the lock. The calculation expresses the gap between two simple moving averages as a
 * percentage of one of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using zalviVo;
using System.Windows.Forms.DataVisualization.Charting;

namespace pelraTro.Study
{
  public class FXTAStudyPO : FXTAStudy
  {
    public FXTAStudyPO(FXChart chart) : base(chart)
    {
    }

    int IntervalLong;
    int IntervalShort;
    Color m_color;

    Color Color
    {
      set => m_color = value;

      get => m_color;
    }

    /// <summary>
    /// The array order fixes the indexes SetParameter reads: 0 is the long interval (default 14), 1
    /// the short interval (default 9), 2 the colour.
    /// </summary>
    public override FXTAParameter[] RequiredParameter()
    {
      FXTAParameter[] p = new FXTAParameter[3];

      p[0] = new FXTAParameter("PO LongInterval", FXTAParameter.ValueType.INTERVAL, (object)14);
      p[1] = new FXTAParameter("PO ShortInterval", FXTAParameter.ValueType.INTERVAL, (object)9);
      p[2] = new FXTAParameter("PO Color", FXTAParameter.ValueType.COLOR, Color.FromArgb(0xFF, 0xFF, 0x00, 0));

      return p;
    }

    public override void SetParameter(FXTAParameter[] param)
    {
      base.SetParameter(param);

      Color c = param[2].GetColor();
      Color = c;

      int l = param[0].GetInterval();
      IntervalLong = l;

      int s = param[1].GetInterval();
      IntervalShort = s;
    }

    public override void UpdateParameter(FXTAParameter[] param)
    {
      base.UpdateParameter(param);

      // Dereferences m_resultSet, so Compute must have created it first; new intervals only take
      // effect on the next Compute.
      m_resultSet.Color = Color;
      chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
    }

    public override string GetName()
    {
      return "Price Oscillator - PO";
    }

    public override string GetShortName()
    {
      return "PO";
    }

    public override bool IsShowInExtraPanel()
    {
      return true;
    }

    protected override bool IsUseMaxMinCustomLabel()
    {
      return true;
    }

    protected override bool IsFixedDecimalPlaces()
    {
      return true;
    }

    protected override int GetDecimalPlacesAdjustment()
    {
      return 4;
    }

    #region IFXTA_STUDY

    public override void Compute(int startIdx)
    {
      List<FXChartData> dataset;
      int invAL;
      int invAS;

      SetDecimalFormatPattern();
      SetDecimalPlace(GetPriceDecimalPlaces());

      // Copies shared state so the calculation below runs without holding the lock.
      lock (m_lock)
      {
        dataset = RawData;
        invAL = IntervalLong;
        invAS = IntervalShort;
      }
      FXTAResult r = Compute(dataset, invAL, invAS, startIdx);

      lock (m_lock)
      {
        if (r != null && r.resultSets.Length > 0)
        {
          List<double?> main = r.resultSets[0];
          // An incremental run keeps entries before startIdx and replaces only the tail; otherwise
          // the series is rebuilt and swapped into ListResult. Example: 100 stored values and
          // startIdx 95 remove the last 5 and append main[95..99].
          if (m_resultSet != null && startIdx > 0 && m_resultSet.Count() >= startIdx)
          {
            m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
            m_resultSet.AddRange(main.GetRange(startIdx, main.Count - startIdx));
          }
          else
          {
            ListResult.Remove(m_resultSet);

            m_resultSet = new Data.FXTAStudyResult(Identifier, main, Color,
              FXChartConst.FXChartType.FXSplineArea, "");

            ListResult.Add(m_resultSet);
          }
        }

        if (m_resultSet != null)
        {
          // Bounded by both counts so indexing never passes the end of dataset.
          for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
          {
            UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
          }
        }
      }
    }

    #endregion

    #region Calc

    public static FXTAResult Compute(List<FXChartData> dataset, int interval1, int interval2, int startIdx)
    {
      int l = dataset.Count;
      if (l == 0)
      {
        return null;
      }

      List<double?> line = new List<double?>();
      // Pre-filled with nulls so the output length matches the data, and indexes before startIdx
      // or inside the averages' warm-up stay empty.
      line.AddRange(Enumerable.Repeat((double?)null, l));

      List<double?> mAL = FXTAStudySMA.Compute(dataset, interval2, startIdx).resultSets[0];
      List<double?> mAS = FXTAStudySMA.Compute(dataset, interval1, startIdx).resultSets[0];

      for (int i = startIdx; i < mAS.Count; i++)
      {
        if (mAL[i] != null && mAS[i] != null)
        {
          // From the instance call, interval2 is the short period and interval1 the long one, so
          // averages 1.10 and 1.00 give (1.10 - 1.00) / 1.00 * 100 = 10.
          double v = mAL[i].Value - mAS[i].Value;

          v /= mAS[i].Value;
          v *= 100;

          line[i] = v;
        }
      }

      FXTAResult r = new FXTAResult();
      r.resultSets = new List<double?>[] { line };
      return r;
    }

    #endregion
  }
}
