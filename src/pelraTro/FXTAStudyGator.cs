/*
 * Builds a Gator oscillator study from the three Alligator lines. The upper area series holds the
 * absolute gap between jaw and teeth, and the lower one holds the negated absolute gap between
 * teeth and lips. Parameters arrive through SetParameter or UpdateParameter in the order
 * RequiredParameter declares them, and they are kept in fields guarded by m_lock. The instance
 * Compute copies those fields and RawData under the lock and runs the static Compute outside it.
 * It then takes the lock again, rebuilds or splices both result sets, feeds the upper values to
 * UpdateValue and refreshes the axis labels.
 */
using System;
using System.Collections.Generic;
using zalviVo.ChartDetail;
using zalviVo.ChartSeries;
using zalviVo;

namespace pelraTro
{
    namespace Study
    {
        /// <summary>
        /// ギャップオシレーター
        /// </summary>
        public class FXTAStudyGator : FXTAStudy
        {
            public FXTAStudyGator(FXChart chart) : base(chart)
            {
            }

    /// <summary>
    /// The interval and shift fields are written only by SetParameter and UpdateParameter, and
    /// Compute copies them under m_lock, so one run never mixes old and new settings.
    /// </summary>
    private int JawInterval;

    private int JawShift;

    private int TeethInterval;

    private int TeethShift;

    private int LipsInterval;

    private int LipsShift;

    /// <summary>
    /// Holds the lower, negative series under the identifier suffix "_2". The upper series lives in
    /// the base class's m_resultSet under "_1".
    /// </summary>
    private pelraTro.Data.FXTAStudyResult m_resultSet2;

    /// <summary>
    /// Colour of the upper jaw–teeth series, applied when the result set is built or when
    /// UpdateParameter runs.
    /// </summary>
    private System.Drawing.Color TopColor
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return m_topColor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            m_topColor = value;
        }
    }

    private System.Drawing.Color m_topColor;

    /// <summary>
    /// Colour of the lower teeth–lips series, used the same way as TopColor for m_resultSet2.
    /// </summary>
    private System.Drawing.Color DownColor
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return m_downColor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            m_downColor = value;
        }
    }

    private System.Drawing.Color m_downColor;

    /// <summary>
    /// 必要なパラメータを返す。
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override FXTAParameter[] RequiredParameter()
    {
      // The index order here is the contract SetParameter and UpdateParameter read by position, so
      // reordering entries means changing all three methods. Both colour defaults are the same
      // ARGB value, so the two areas look alike until the user changes one.
      FXTAParameter[] dt = new FXTAParameter[8];
      dt[0] = (new FXTAParameter("Jaw Interval", FXTAParameter.ValueType.INTERVAL, (object)13));
      dt[1] = (new FXTAParameter("Jaw Shift", FXTAParameter.ValueType.INTERVAL, (object)8));
      dt[2] = (new FXTAParameter("Teeth Interval", FXTAParameter.ValueType.INTERVAL, (object)8));
      dt[3] = (new FXTAParameter("Teeth Shift", FXTAParameter.ValueType.INTERVAL, (object)5));
      dt[4] = (new FXTAParameter("Lips Interval", FXTAParameter.ValueType.INTERVAL, (object)5));
      dt[5] = (new FXTAParameter("Lips Shift", FXTAParameter.ValueType.INTERVAL, (object)3));
      dt[6] = (new FXTAParameter("Top Color", FXTAParameter.ValueType.COLOR, (object)System.Drawing.Color.FromArgb(255, 0, 255, 0)));
      dt[7] = (new FXTAParameter("Down Color", FXTAParameter.ValueType.COLOR, (object)System.Drawing.Color.FromArgb(255, 0, 255, 0)));
      return dt;
    }

    /// <summary>
    /// パラメータをセットする
    /// </summary>
    /// <param name="param">パラメータ配列</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void SetParameter(FXTAParameter[] param)
    {
      // Expects at least eight entries laid out as RequiredParameter returns them. A shorter array
      // throws at the first missing index after the base call has already run.
      base.SetParameter(param);
      JawInterval = param[0].GetInterval();
      JawShift = param[1].GetInterval();
      TeethInterval = param[2].GetInterval();
      TeethShift = param[3].GetInterval();
      LipsInterval = param[4].GetInterval();
      LipsShift = param[5].GetInterval();
      TopColor = param[6].GetColor();
      DownColor = param[7].GetColor();
    }

    /// <summary>
    /// パラメータを更新する
    /// </summary>
    /// <param name="param">パラメータ配列</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void UpdateParameter(FXTAParameter[] param)
    {
      // The base update runs before the lock. The field writes and colour pushes then happen
      // together under m_lock, so a concurrent Compute sees either all old or all new values.
      base.UpdateParameter(param);
      lock (m_lock)
      {
      JawInterval = param[0].GetInterval();
      JawShift = param[1].GetInterval();
      TeethInterval = param[2].GetInterval();
      TeethShift = param[3].GetInterval();
      LipsInterval = param[4].GetInterval();
      LipsShift = param[5].GetInterval();
      TopColor = param[6].GetColor();
      DownColor = param[7].GetColor();

      // Once the parameters change, the existing result sets and the chart series take the new
      // colours straight away, with no need to recompute.
      // A result set that Compute has not created yet is skipped; it takes the colour when built.
      if (m_resultSet != null)
      {
        m_resultSet.Color = TopColor;
        if (chartDetail != null)
          chartDetail.UpdateChartColor(m_resultSet.Identifier, m_resultSet.Color);
      }
      if (m_resultSet2 != null)
      {
        m_resultSet2.Color = DownColor;
        if (chartDetail != null)
          chartDetail.UpdateChartColor(m_resultSet2.Identifier, m_resultSet2.Color);
      }
      }
    }

    /// <summary>
    /// 名称の取得
    /// </summary>
    /// <returns>Study Name</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string GetName()
    {
      return "Gator";
    }

    /// <summary>
    /// 略名の取得
    /// </summary>
    /// <returns>study Short Name</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string GetShortName()
    {
      return "Gator";
    }

    /// <summary>
    /// Extraパネルに表示されるかどうか
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool IsShowInExtraPanel()
    {
      // Draws the oscillator in its own panel rather than over the price chart, since its values
      // are gaps around zero, not prices.
      return true;
    }

    /// <summary>
    /// ユーザーが追加した軸ラベルが最大最小ラベルを上書きするか
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override bool IsUseMaxMinCustomLabel()
    {
      return false;
    }

    /// <summary>
    /// 小数点以下の表示桁数を固定するか
    /// </summary>
    /// <returns>true: 固定する, false: 固定しない</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override bool IsFixedDecimalPlaces()
    {
      // Together with the adjustment below, this controls how many decimals the axis labels show.
      // The gaps are small price differences such as 0.0020.
      return true;
    }

    /// <summary>
    /// 小数点以下の表示桁数を変化させる場合、+-何桁にするか
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override int GetDecimalPlacesAdjustment()
    {
      return 5;
    }

    /// <summary>
    /// 計算を行う
    /// </summary>
    /// <para>startIdx: 計算開始位置</para>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Compute(int startIdx)
    {
      List<FXChartData> dataset;
      int jawInterval;
      int jawShift;
      int teethInterval;
      int teethShift;
      int lipsInterval;
      int lipsShift;

      // Formatting is set up before the lock, and the decimal count follows the instrument's price
      // precision.
      SetDecimalFormatPattern();
      SetDecimalPlace(GetPriceDecimalPlaces());

      // Takes a snapshot so that the long calculation below runs without holding the lock.
      lock (m_lock)
      {
        dataset = RawData;
        jawInterval = JawInterval;
        jawShift = JawShift;
        teethInterval = TeethInterval;
        teethShift = TeethShift;
        lipsInterval = LipsInterval;
        lipsShift = LipsShift;
      }

      // The averaging method and price source are fixed to EMA on close, so this study never uses
      // SMA or median even though the static method accepts them.
      FXTAResult result = Compute(dataset, jawInterval, jawShift, teethInterval, teethShift, lipsInterval, lipsShift, startIdx, FXTAStudy.StudyMovingAverageMethod.EMA, FXTAStudy.StudyCalculationPrice.CLOSE);

      lock (m_lock)
      {
        // Touches the stored series only when the result carries both upper and lower lists.
        if (result != null && result.resultSets.Length > 1)
        {
          List<System.Nullable<double>> resultSets = result.resultSets[0];
          // Rebuilds from scratch when there is nothing to extend, when a full recompute is asked
          // for, or when the stored series is shorter than startIdx and a splice would leave a
          // hole. The old object is swapped out of ListResult so it is not drawn twice.
          if (m_resultSet == null || startIdx <= 0 || m_resultSet.Count() < startIdx)
          {
            ListResult.Remove(m_resultSet);
            m_resultSet = new pelraTro.Data.FXTAStudyResult(Identifier + "_1", resultSets, TopColor, FXChartConst.FXChartType.AREA, "");
            ListResult.Add(m_resultSet);
          }
          else
          {
            // Splices in place: with Count 100, startIdx 98 and a new list of 101, RemoveRange(98,
            // 2) leaves 98 items, and GetRange(98, 3) brings the total to 101.
            m_resultSet.RemoveRange(startIdx, m_resultSet.Count() - startIdx);
            m_resultSet.AddRange(resultSets.GetRange(startIdx, resultSets.Count - startIdx));
          }

          List<System.Nullable<double>> resultSets2 = result.resultSets[1];
          if (m_resultSet2 == null || startIdx <= 0 || m_resultSet2.Count() < startIdx)
          {
            ListResult.Remove(m_resultSet2);
            m_resultSet2 = new pelraTro.Data.FXTAStudyResult(Identifier + "_2", resultSets2, DownColor, FXChartConst.FXChartType.AREA, "");
            ListResult.Add(m_resultSet2);
          }
          else
          {
            m_resultSet2.RemoveRange(startIdx, m_resultSet2.Count() - startIdx);
            m_resultSet2.AddRange(resultSets2.GetRange(startIdx, resultSets2.Count - startIdx));
          }
        }

        // Only the upper series is passed to UpdateValue. The bound stops at the shorter of the
        // series and the data so dataset[i] never runs past the end.
        if (m_resultSet != null)
        {
          for (int i = 0; i < m_resultSet.Count() && i < dataset.Count; i++)
          {
            UpdateValue(i, m_resultSet.ValueAt(i), dataset[i].Timestamp);
          }
        }
      }

      // Called after the lock is released, once both series hold their new values.
      UpdateAxisCustomLabel();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void UpdateAxisCustomLabel()
    {
      // Before the chart is attached or the series exists there is nothing to measure, so the
      // labels are left as they are.
      if (chartDetail == null)
      {
        return;
      }

      FXSeries series = chartDetail.GetSeriesByIdentifier(Identifier);
      if (series == null)
      {
        return;
      }

      // The three labels mark the series' maximum, minimum and zero. Zero is the line dividing the
      // positive upper bars from the negative lower ones.
      double top = series.Max;
      double bottom = series.Min;
      double middle = 0.0;
      ListAxisLabels = new List<double>() {
        top,
        bottom,
        middle
      };
      base.UpdateAxisCustomLabel();
    }

    /// <summary>
    /// ギャップオシレータを計算する。
    /// </summary>
    /// <param name="dataset">チャートデータセット</param>
    /// <param name="jawInterval">JAW EMAのインターバル</param>
    /// <param name="jawShift">JAWのシフト</param>
    /// <param name="teethInterval">TEETH EMAのインターバル</param>
    /// <param name="teethShift">TEETHのシフト</param>
    /// <param name="lipsInterval">LIPS EMAのインターバル</param>
    /// <param name="lipsShift">LIPSのシフト</param>
    /// <param name="maMethod">移動平均アルゴリズム SMA or EMA</param>
    /// <param name="calcPrice">平均計算に用いる項目 Close or Median</param>
    /// <returns>FXTAResult</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static FXTAResult Compute(List<FXChartData> dataset, int jawInterval, int jawShift, int teethInterval, int teethShift, int lipsInterval, int lipsShift, int startIdx, FXTAStudy.StudyMovingAverageMethod maMethod = FXTAStudy.StudyMovingAverageMethod.EMA, FXTAStudy.StudyCalculationPrice calcPrice = FXTAStudy.StudyCalculationPrice.CLOSE)
    {
      // Returns two lists as long as the dataset. Each bar gets a value only where the Alligator
      // lines it needs are present and stays null elsewhere.
      int numOfPrice = dataset.Count;
      List<System.Nullable<double>> resultTop = new List<System.Nullable<double>>(numOfPrice);
      // Pre-filling with nulls lets the loop assign by index and keeps bars with missing lines
      // empty.
      resultTop.AddRange(System.Linq.Enumerable.Repeat<System.Nullable<double>>(null, numOfPrice));
      List<System.Nullable<double>> resultDown = new List<System.Nullable<double>>(numOfPrice);
      resultDown.AddRange(System.Linq.Enumerable.Repeat<System.Nullable<double>>(null, numOfPrice));
      FXTAResult result = new FXTAResult();
      result.resultSets = new List<double?>[2] { resultTop, resultDown };
      // With no bars, two empty lists are returned without calling the Alligator calculation.
      if (numOfPrice == 0) { return result; }

      // The Alligator result is read as jaw, teeth and lips in resultSets[0], [1] and [2]. Its
      // result object is then reused as the return value.
      result = FXTAStudyAlligator.Compute(dataset, jawInterval, jawShift, teethInterval, teethShift, lipsInterval, lipsShift, 0, maMethod, calcPrice);
      List<double?> jawLine = result.resultSets[0];
      List<double?> teethLine = result.resultSets[1];
      List<double?> lipsLine = result.resultSets[2];

      for (int i = 0; i < numOfPrice; i++)
      {
        // For example, jaw 1.2050, teeth 1.2030 and lips 1.2045 give an upper value of 0.0020 and
        // a lower value of -0.0015. Each side needs only its own pair of lines to be non-null.
        if (jawLine[i] != null && teethLine[i] != null)
          resultTop[i] = System.Math.Abs((double)jawLine[i] - (double)teethLine[i]);
        if (teethLine[i] != null && lipsLine[i] != null)
          resultDown[i] = -System.Math.Abs((double)teethLine[i] - (double)lipsLine[i]);
      }

      // Replaces the three Alligator lines with the two gap lists, so callers always receive
      // exactly two sets.
      result.resultSets = new List<double?>[2] { resultTop, resultDown };
      return result;
    }

        /// <summary>
        /// クリアする
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal override void Clear()
        {
          // Runs under m_lock so clearing cannot interleave with Compute's rebuild or splice. Each
          // set leaves ListResult before it is cleared.
          lock (m_lock)
          {
            ListResult.Remove(m_resultSet);
            ClearResultSet(ref m_resultSet);
            ListResult.Remove(m_resultSet2);
            ClearResultSet(ref m_resultSet2);
          }
        }
        }
    }
}
