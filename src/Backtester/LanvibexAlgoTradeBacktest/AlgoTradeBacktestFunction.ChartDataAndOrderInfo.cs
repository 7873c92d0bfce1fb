/*
 * Serves backtest versions of chart-data and order queries for a trading script, reading bars from
 * historicalDataDict and orders from three order lists. Every chart query turns a timeframe into a
 * dictionary key (0 meaning the configured nHistoricalTimeInterval). It then finds the bar at the
 * time GetServerTimeNow reports, using the binary search in GetTimeIndex, and counts shift
 * backwards from that index. Order queries follow a select-then-read order: SelectOrder sets
 * SelectedOrder from openOrderFXList, limitOpenOrderList or closeOrderFXList. Each getter then
 * reads fields of that order and records a status code in _LastError. The setters store the symbol
 * that CheckSymbol compares against, plus the commission-per-lot and branch-currency fields.
 */
using System;
using System.Collections.Generic;
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using static AlgoTrade.Program;
using zalleVan.Common;
using belriNo;
using PortfolioEvaluator;

namespace Backtester.LanvibexAlgoTradeBacktest
{
  public partial class AlgoTradeBacktestFunction : AlgoTradeBaseFunction
  {
    #region INDICATOR
    /// <summary>
    /// Returns the bid high of the bar shift bars before the current bar. It returns 0 when the
    /// chart holds tick data or the shift reaches before the first bar; e.g. current index 50 with
    /// shift 3 reads highArray[47], while shift 51 gives 0.
    /// </summary>
    public override MDouble GetChartDataHigh(MString symbol, MInt timeframe, MInt shift)
    {
      CheckSymbol(symbol, timeframe);
      ChartData chart;
      try
      {
        // Timeframe 0 selects the default interval nHistoricalTimeInterval, and any other value is
        // mapped by AlgoTradeHelper.MQLTimeframeToIFXInterval before the lookup. Any failure of
        // the lookup is rethrown as an exception naming that interval.
        chart = historicalDataDict[timeframe == 0 ? nHistoricalTimeInterval.csInt : AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe)];
      }
      catch (Exception)
      {
        if (timeframe == 0)
          throw new Exception("Timeframe " + nHistoricalTimeInterval.csInt + " does not contain historical data, please upload the relevent file");
        else
          throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe) + " does not contain historical data, please upload the relevent file");
      }

      // rawData is column-major: rawData[0] holds bar times in milliseconds since 1970 UTC, and
      // columns 1 to 5 follow the layout in the comment below.
      double[][] rawData = chart.GetRawData();
      double[] timeArray = rawData[0];
      int currentTimeIndex = GetCurrentTimeIndex(symbol, timeframe);

      //[time, open(bid), high(bid), low(bid), close(bid), volume]
      double[] highArray = chart.IsTick() ? null : rawData[2];
      // Tick charts have no high column here, so the high is reported as 0 instead of being read
      // from rawData.
      if (highArray == null)
        return 0;
      if (currentTimeIndex - shift >= 0)
        return highArray[currentTimeIndex - shift];
      else
        return 0;
    }

    /// <summary>
    /// Returns the shift, counted from the current bar, of the largest value in the column chosen
    /// by type over a window of bars. count and start are read through Value, so both must be
    /// non-null or an InvalidOperationException is thrown.
    /// </summary>
    public override MInt GetChartDataHighest(MString symbol, MInt timeframe, MInt type, MInt? count, MInt? start)
    {
      CheckSymbol(symbol, timeframe);
      ChartData chart;
      try
      {
        chart = historicalDataDict[timeframe == 0 ? nHistoricalTimeInterval.csInt : AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe)];
      }
      catch (Exception)
      {
        if (timeframe == 0)
          throw new Exception("Timeframe " + nHistoricalTimeInterval.csInt + " does not contain historical data, please upload the relevent file");
        else
          throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe) + " does not contain historical data, please upload the relevent file");
      }

      double[][] rawData = chart.GetRawData();
      double[] timeArray = rawData[0];
      int currentTimeIndex = GetCurrentTimeIndex(symbol, timeframe);
      // The window runs backwards from startIndex to endIndex inclusive; e.g. current index 100,
      // start 2, count 10 gives startIndex 98 and endIndex 88, so bars 98 down to 88 are scanned.
      // Both ends are clamped at 0, so a window reaching past the oldest bar stops at index 0.
      int startIndex = currentTimeIndex - start.Value;
      int endIndex = currentTimeIndex - start.Value - count.Value;
      startIndex = startIndex < 0 ? 0 : startIndex;
      endIndex = endIndex < 0 ? 0 : endIndex;
      
      // type 0 reads open (column 1), 1 reads low (column 3), 2 reads high (column 2) and 3 reads
      // close (column 4), and any other value throws ArgumentException before any data is scanned.
      double[] valArray = null;
      //[time, open, high, low, close, volume]
      if (type == 0)
        valArray = chart.IsTick() ? null : rawData[1];
      else if (type == 2)
        valArray = chart.IsTick() ? null : rawData[2];
      else if (type == 1)
        valArray = chart.IsTick() ? null : rawData[3];
      else if (type == 3)
        valArray = chart.IsTick() ? null : rawData[4];
      else
        throw new ArgumentException("Type must be MODE_OPEN, MODE_HIGH, MODE_LOW, or MODE_CLOSE");
      
      // Tick charts have no open, high, low or close columns here, so the result is 0.
      if (valArray == null)
        return 0;

      // The strict comparison keeps the first maximum met, and the scan goes from newer to older
      // bars, so ties resolve to the most recent bar; equal highs at indexes 95 and 91 yield 95.
      double val = double.MinValue;
      int indexOfMaxItem = startIndex;
      for (int i = startIndex; i >= endIndex; i--)
      {
        if (valArray[i] > val)
        {
          val = valArray[i];
          indexOfMaxItem = i;
        }
      }
      // Turns the absolute index back into a shift: a maximum at index 95 with current index 100
      // returns 5.
      return currentTimeIndex - indexOfMaxItem;
    }

    /// <summary>
    /// Same lookup and zero fallbacks as GetChartDataHigh, but reading the bid low column 3.
    /// </summary>
    public override MDouble GetChartDataLow(MString symbol, MInt timeframe, MInt shift)
    {
      CheckSymbol(symbol, timeframe);
      ChartData chart;
      try
      {
        chart = historicalDataDict[timeframe == 0 ? nHistoricalTimeInterval.csInt : AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe)];
      }
      catch (Exception)
      {
        if (timeframe == 0)
          throw new Exception("Timeframe " + nHistoricalTimeInterval.csInt + " does not contain historical data, please upload the relevent file");
        else
          throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe) + " does not contain historical data, please upload the relevent file");
      }

      double[][] rawData = chart.GetRawData();
      double[] timeArray = rawData[0];
      int currentTimeIndex = GetCurrentTimeIndex(symbol, timeframe);

      //[time, open(bid), high(bid), low(bid), close(bid), volume]
      double[] lowArray = chart.IsTick() ? null : rawData[3]; // low bid
      if (lowArray == null)
        return 0;
      if (currentTimeIndex - shift >= 0)
        return lowArray[currentTimeIndex - shift];
      else
        return 0;
    }

    /// <summary>
    /// Mirrors GetChartDataHighest with a double.MaxValue seed and a strict less-than test, so ties
    /// again resolve to the most recent bar. The same window clamping applies, and the result is
    /// again a shift from the current bar.
    /// </summary>
    public override MInt GetChartDataLowest(MString symbol, MInt timeframe, MInt type, MInt? count, MInt? start)
    {
      CheckSymbol(symbol, timeframe);
      ChartData chart;
      try
      {
        chart = historicalDataDict[timeframe == 0 ? nHistoricalTimeInterval.csInt : AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe)];
      }
      catch (Exception)
      {
        if (timeframe == 0)
          throw new Exception("Timeframe " + nHistoricalTimeInterval.csInt + " does not contain historical data, please upload the relevent file");
        else
          throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe) + " does not contain historical data, please upload the relevent file");
      }

      double[][] rawData = chart.GetRawData();
      double[] timeArray = rawData[0];
      int currentTimeIndex = GetCurrentTimeIndex(symbol, timeframe);
      int startIndex = currentTimeIndex - start.Value;
      int endIndex = currentTimeIndex - start.Value - count.Value;
      startIndex = startIndex < 0 ? 0 : startIndex;
      endIndex = endIndex < 0 ? 0 : endIndex;

      double[] valArray = null;
      //[time, open, high, low, close, volume]
      if (type == 0)
        valArray = chart.IsTick() ? null : rawData[1];
      else if (type == 2)
        valArray = chart.IsTick() ? null : rawData[2];
      else if (type == 1)
        valArray = chart.IsTick() ? null : rawData[3];
      else if (type == 3)
        valArray = chart.IsTick() ? null : rawData[4];
      else
        throw new ArgumentException("Type must be MODE_OPEN, MODE_HIGH, MODE_LOW, or MODE_CLOSE");

      if (valArray == null)
        return 0;

      double val = double.MaxValue;
      int indexOfMinItem = startIndex;
      for (int i = startIndex; i >= endIndex; i--)
      {
        if (valArray[i] < val)
        {
          val = valArray[i];
          indexOfMinItem = i;
        }
      }
      return currentTimeIndex - indexOfMinItem;
    }

    /// <summary>
    /// Unlike high and low, the open column is read without an IsTick check, so tick charts still
    /// return values from rawData[1].
    /// </summary>
    public override MDouble GetChartDataOpen(MString symbol, MInt timeframe, MInt shift)
    {
      CheckSymbol(symbol, timeframe);
      ChartData chart;
      try
      {
        chart = historicalDataDict[timeframe == 0 ? nHistoricalTimeInterval.csInt : AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe)];
      }
      catch (Exception)
      {
        if (timeframe == 0)
          throw new Exception("Timeframe " + nHistoricalTimeInterval.csInt + " does not contain historical data, please upload the relevent file");
        else
          throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe) + " does not contain historical data, please upload the relevent file");
      }
      
      double[][] rawData = chart.GetRawData();
      double[] timeArray = rawData[0];
      double[] openArray = rawData[1]; // this is the bid array

      int currentTimeIndex = GetCurrentTimeIndex(symbol, timeframe);
      if (currentTimeIndex - shift >= 0)
        return openArray[currentTimeIndex - shift];
      else
        return 0;
    }

    /// <summary>
    /// Passes when symbol is null or equals _symbol ignoring case, via ToUpper on both; any other
    /// symbol throws. The timeframe argument plays no part. _symbol comes from SetProductSymbol and
    /// must be set before a non-null symbol is checked, since ToUpper on a null _symbol throws.
    /// </summary>
    private void CheckSymbol(MString symbol, MInt timeframe)
    {
      if (symbol == null || symbol.csString.ToUpper().Equals(_symbol.ToUpper()))
        return;
      throw new Exception("Unknown symbol: " + symbol);
    }

    // Find the index, need to take care of nearest timeframe chart
    private int GetTimeIndex(MString symbol, MInt timeframe, MDateTime time)
    {
      CheckSymbol(symbol, timeframe);
      // DateTime(1970, 1, 1) = 621355968000000000 ticks
      DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      // Converts the requested time to milliseconds since 1970 by subtracting the epoch's ticks,
      // matching the unit of the time column; the input's DateTimeKind is not considered, only its
      // ticks.
      double milliSec = new TimeSpan(time.csDatetime.Ticks - dateTimeStart.Ticks).TotalMilliseconds;

      ChartData chart;
      try
      {
        chart = historicalDataDict[timeframe == 0 ? nHistoricalTimeInterval.csInt : AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe)];
      }
      catch (Exception)
      {
        if (timeframe == 0)
          throw new Exception("Timeframe " + nHistoricalTimeInterval.csInt + " does not contain historical data, please upload the relevent file");
        else
          throw new Exception("Timeframe " + AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe) + " does not contain historical data, please upload the relevent file");
      }
      double[][] rawData = chart.GetRawData();
      double[] timeArray = rawData[0];

      // An empty time column cannot hold any bar, so the lookup fails with an exception instead of
      // searching.
      if (timeArray.Length == 0)
        throw new Exception("No historical data for time interval " + nHistoricalTimeInterval);

      // Times at or after the last bar clamp to the last index, and times before the first bar
      // throw. From here on timeArray[0] ≤ milliSec < timeArray[last] holds, which the loop below
      // relies on to end.
      if (timeArray[timeArray.Length - 1] <= milliSec) // well, if the time is larger than all, set to the last for now
        return timeArray.Length - 1;
      if (timeArray[0] > milliSec) // time is too old
        throw new Exception("Current time " + time.csDatetime.ToString("yyyy/MM/dd") + " is outside of historical data range");

      // Binary search for the last bar whose time is ≤ milliSec. With times 0, 60000, 120000,
      // 180000 and milliSec 130000: mid 1 is too low so low becomes 1, mid 2 is too low so low
      // becomes 2, then at mid 3 180000 > 130000 and 120000 ≤ 130000, so it returns 2.
      int tooLowIndex = 0, tooHighIndex = timeArray.Length - 1, middleIndex = (tooHighIndex + tooLowIndex) / 2;
      // Reaching index 0 returns it directly, which holds because the range check above guarantees
      // timeArray[0] ≤ milliSec.
      while (true)
      {
        // Base case 1 : we get an exact match
        if (middleIndex == 0 || timeArray[middleIndex] == milliSec)
          return middleIndex;
        // Base case 2 : we get the number on the left
        if (middleIndex != 0 && timeArray[middleIndex] > milliSec && timeArray[middleIndex - 1] <= milliSec)
          return middleIndex - 1;

        if (timeArray[middleIndex] < milliSec) 
          tooLowIndex = middleIndex; 
        else
          tooHighIndex = middleIndex;
        
        // Rounding the midpoint up keeps the search moving: with low 2 and high 3 a floor midpoint
        // would stay at 2 forever, while ceiling gives 3 and lets the left-neighbour case return.
        middleIndex = (int)Math.Ceiling((decimal)(tooHighIndex + tooLowIndex) / 2);
      }
    }

    // Find the current index, need to take care of nearest timeframe chart
    private int GetCurrentTimeIndex(MString symbol, MInt timeframe)
    {
      // Every chart query is therefore evaluated against whatever GetServerTimeNow reports at the
      // moment of the call.
      return GetTimeIndex(symbol, timeframe, GetServerTimeNow());
    }

    /// <summary>
    /// Returns the open time of the bar at shift by adding its millisecond value to the 1970 UTC
    /// epoch, or 0 when the shift reaches before the first bar. The dictionary lookup here has no
    /// try block, so a missing timeframe surfaces as the lookup's own exception.
    /// </summary>
    public override MDateTime GetChartDataTime(MString symbol, MInt timeframe, MInt shift)
    {
      CheckSymbol(symbol, timeframe);
      // DateTime(1970, 1, 1) = 621355968000000000 ticks
      DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

      ChartData chart;
      chart = historicalDataDict[timeframe == 0 ? nHistoricalTimeInterval.csInt : AlgoTradeHelper.MQLTimeframeToIFXInterval(timeframe)];
      double[][] rawData = chart.GetRawData();
      double[] timeArray = rawData[0];

      int currentTimeIndex = GetCurrentTimeIndex(symbol, timeframe);
      if (currentTimeIndex - shift >= 0)
        return dateTimeStart.AddMilliseconds(timeArray[currentTimeIndex - shift]);
      else
        return 0;
    }
    #endregion

    #region ORDERS
    /// <summary>
    /// Stores the symbol that CheckSymbol accepts for chart queries.
    /// </summary>
    public void SetProductSymbol(string sProductSymbol)
    {
      this._symbol = sProductSymbol;
    }

    public void SetCommissionPerLot(decimal numCommissionPerLot)
    {
      this.numCommissionPerLot = numCommissionPerLot;
    }

    public void SetBranchCurrency(FXBranchCurrency branchCurrency)
    {
      this.branchCurrency = branchCurrency;
    }

    /// <summary>
    /// Returns the tradeMap field's reference, so changes made by the caller are seen by this
    /// instance.
    /// </summary>
    public Dictionary<string, Trade> GetTradeMap()
    {
      return this.tradeMap;
    }

    /// <summary>
    /// Counts filled and pending orders together, matching the position range SelectOrder accepts
    /// for MODE_TRADES.
    /// </summary>
    public override MInt GetOutstandingOrderCount()
    {
      this._LastError = 0;
      return openOrderFXList.Count + limitOpenOrderList.Count;
    }

    public override MInt GetHistoricalOrderCount()
    {
      this._LastError = 0;
      return closeOrderFXList.Count;
    }

    /// <summary>
    /// SelectedOrder is cleared first, so a failed selection leaves nothing selected and later
    /// getters report 4105. Ticket selection ignores pool and searches only the filled and pending
    /// lists, so closed orders can only be reached by position in MODE_HISTORY.
    /// </summary>
    public override MBool SelectOrder(MInt index, MInt select, MInt? pool)
    {
      this.SelectedOrder = null;
      if (select == SelectionSelectType.SELECT_BY_TICKET)
      {
        int order = (int)index;
        // Filled orders match on nOrder and pending orders on nTicket equal to the argument, the
        // number SubmitOpenOrder returns for them.
        int ticket = (int)index;
        foreach (GalvoFen openOrderFX in openOrderFXList)
        {
          if (openOrderFX.nOrder == order)
          {
            this.SelectedOrder = openOrderFX;
            this._LastError = 0;
            return true;
          }
        }
        foreach (GalvoFen limitOrderFX in limitOpenOrderList)
        {
          if (limitOrderFX.nTicket == ticket)
          {
            this.SelectedOrder = limitOrderFX;
            this._LastError = 0;
            return true;
          }
        }
        // An unmatched ticket sets 4108, the same code as an out-of-range position below.
        this._LastError = 4108;
        return false;
      }
      else if (select == SelectionSelectType.SELECT_BY_POS)
      {
        // Follow where is most likely to be. Recent new orders appear in either openOrderFXList or limitOpenOrderList, then go back to closeOrderFXList.
        if (pool == null || pool == SelectionPoolType.MODE_TRADES)
        {
          // Positions run across the filled list followed by the pending list; with 3 filled and 2
          // pending orders, index 4 selects limitOpenOrderList[1] and index 5 fails with 4108.
          if (index >= openOrderFXList.Count + limitOpenOrderList.Count || index < 0)
          {
            this.SelectedOrder = null;
            this._LastError = 4108;
            return false;
          }
          if (index < openOrderFXList.Count)
          {
            this.SelectedOrder = openOrderFXList[(int)index];
            this._LastError = 0;
            return true;
          }
          this.SelectedOrder = limitOpenOrderList[(int)(index - openOrderFXList.Count)];
          this._LastError = 0;
          return true;
        }
        else if (pool == SelectionPoolType.MODE_HISTORY)
        {
          // The history pool indexes closeOrderFXList directly, with the same bounds check and
          // code.
          if (index >= closeOrderFXList.Count || index < 0)
          {
            this.SelectedOrder = null;
            this._LastError = 4108;
            return false;
          }
          this.SelectedOrder = closeOrderFXList[(int)index];
          this._LastError = 0;
          return true;
        }
        else
        {
          // Invalid pool or select values throw BacktestException instead of setting _LastError.
          this.SelectedOrder = null;
          throw new BacktestException("Invalid parameter detected in SelectOrder: pool must be MODE_TRADES or MODE_HISTORY");
        }
      }
      else
      {
        this.SelectedOrder = null;
        throw new BacktestException("Invalid parameter detected in SelectOrder: select must be SELECT_BY_TICKET or SELECT_BY_POS");
      }
    }

    /// <summary>
    /// Filled and closed orders report nOrder, and pending kinds report nTicket, the same fields
    /// SelectOrder matches, so a ticket read from an open or pending order can be passed back to
    /// SELECT_BY_TICKET.
    /// </summary>
    public override MInt GetOrderTicket()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      if (this.SelectedOrder.bIsOutstandingOrder || this.SelectedOrder.bIsClosed)
      {
        this._LastError = 0;
        return this.SelectedOrder.nOrder;
      }
      if (this.SelectedOrder.bIsLimitOrder || this.SelectedOrder.bIsLimitSettle || this.SelectedOrder.bIsStopOrder || this.SelectedOrder.bIsOCOOrder)
      {
        this._LastError = 0;
        return this.SelectedOrder.nTicket;
      }
      // An order with none of the state flags above yields 0 with code 2.
      this._LastError = 2; // COMMON_ERROR
      return 0;
    }

    /// <summary>
    /// Returns nMagicNumber without a presence check, and the success path leaves _LastError as it
    /// was.
    /// </summary>
    public override MInt GetOrderID()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      return this.SelectedOrder.nMagicNumber.Value;
    }

    /// <summary>
    /// Filled and closed orders map their side to Buy or Sell. Pending orders are classed by which
    /// prices are set: limit only gives a Limit type, stop only a Stop type, and both a StopLimit
    /// type. A pending order with neither price falls through to code 2.
    /// </summary>
    public override MInt GetOrderType()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      if (this.SelectedOrder.bIsOutstandingOrder || this.SelectedOrder.bIsClosed)
      {
        this._LastError = 0;
        return this.SelectedOrder.nSide == (int)FXSide.Buy ? (int)AlgoTrade.LiveTrade.OrderTypes.Buy : (int)AlgoTrade.LiveTrade.OrderTypes.Sell;
      }
      if (this.SelectedOrder.bIsLimitOrder || this.SelectedOrder.bIsLimitSettle || this.SelectedOrder.bIsStopOrder || this.SelectedOrder.bIsOCOOrder)
      {
        int sideType = this.SelectedOrder.nSide;
        if (this.SelectedOrder.numLimitPrice != null && this.SelectedOrder.numStopPrice == null)
        {
          this._LastError = 0;
          return sideType == (int)FXSide.Buy ? (int)AlgoTrade.LiveTrade.OrderTypes.BuyLimit : (int)AlgoTrade.LiveTrade.OrderTypes.SellLimit;
        }
        if (this.SelectedOrder.numStopPrice != null && this.SelectedOrder.numLimitPrice == null)
        {
          this._LastError = 0;
          return sideType == (int)FXSide.Buy ? (int)AlgoTrade.LiveTrade.OrderTypes.BuyStop : (int)AlgoTrade.LiveTrade.OrderTypes.SellStop;
        }
        if (this.SelectedOrder.numStopPrice != null && this.SelectedOrder.numLimitPrice != null)
        {
          this._LastError = 0;
          return sideType == (int)FXSide.Buy ? (int)AlgoTrade.LiveTrade.OrderTypes.BuyStopLimit : (int)AlgoTrade.LiveTrade.OrderTypes.SellStopLimit;
        }
      }
      this._LastError = 2; // COMMON_ERROR
      return 0;
    }

    public override MString GetOrderProductDesc()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      this._LastError = 0;
      return this.SelectedOrder.sProductName;
    }

    public override MDouble GetOrderLotSize()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      this._LastError = 0;
      return (double)this.SelectedOrder.numSize;
    }

    public override MDouble GetOpenOrderPrice()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      // Only outstanding orders report an open price; closed and pending orders get 0 with code 2.
      if (this.SelectedOrder.bIsOutstandingOrder)
      {
        this._LastError = 0;
        return (double)this.SelectedOrder.numOpenPrice.Value;
      }
      this._LastError = 2; // COMMON_ERROR
      return 0;
    }

    public override MDateTime GetOpenOrderTime()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      // Outstanding orders use dtProcessed as the open time; GetOrderCloseTime reads the same
      // field for closed orders, so its meaning depends on the order's state.
      if (this.SelectedOrder.bIsOutstandingOrder)
      {
        this._LastError = 0;
        return this.SelectedOrder.dtProcessed.Value;
      }
      this._LastError = 2; // COMMON_ERROR
      return 0;
    }

    public override MDouble GetOrderCommission()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      // Commission is returned whenever it is set, whatever the order's state, and this path
      // leaves _LastError as it was.
      if (this.SelectedOrder.numCommission != null)
        return (double)this.SelectedOrder.numCommission.Value;
      this._LastError = 2; // COMMON_ERROR
      return 0;
    }

    public override MDouble OrderSwap_NotSupport()
    {
      throw new NotImplementedException("OrderSwap_NotSupport function is not supported in backtest");
    }

    public override MDateTime GetOrderExpiry()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      // Expiry is only reported for pending kinds that carry dtExpiration; filled and closed
      // orders get 0 with code 2.
      if (this.SelectedOrder.bIsLimitOrder || this.SelectedOrder.bIsOCOOrder || this.SelectedOrder.bIsStopOrder || this.SelectedOrder.bIsLimitSettle)
      {
        if (this.SelectedOrder.dtExpiration != null)
          return this.SelectedOrder.dtExpiration.Value;
      }
      this._LastError = 2; // COMMON_ERROR
      return 0;
    }

    public override MDouble GetOrderStopLoss()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      // Stop loss is reported only when the order is flagged bIsSLTPOrder and the value is
      // present.
      if (this.SelectedOrder.bIsSLTPOrder && this.SelectedOrder.numStopLoss != null)
      {
        this._LastError = 0;
        return (double)this.SelectedOrder.numStopLoss.Value;
      }
      this._LastError = 2; // COMMON_ERROR
      return 0;
    }

    public override MDouble GetOrderTakeProfit()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      // Take profit follows the same rule as stop loss: bIsSLTPOrder set and the value present.
      if (this.SelectedOrder.bIsSLTPOrder && this.SelectedOrder.numTakeProfit != null)
      {
        this._LastError = 0;
        return (double)this.SelectedOrder.numTakeProfit.Value;
      }
      this._LastError = 2; // COMMON_ERROR
      return 0;
    }

    public override MDouble GetOrderPL()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      // Profit and loss are available for filled and closed orders only; pending orders get 0 with
      // code 2.
      if (this.SelectedOrder.bIsOutstandingOrder || this.SelectedOrder.bIsClosed)
      {
        this._LastError = 0;
        return (double)this.SelectedOrder.numPL;
      }
      this._LastError = 2; // COMMON_ERROR
      return 0;
    }

    public override MDouble GetOrderClosePrice()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      // A closed order's close price is held in numPrice.
      if (this.SelectedOrder.bIsClosed)
      {
        this._LastError = 0;
        return (double)this.SelectedOrder.numPrice.Value;
      }
      this._LastError = 2; // COMMON_ERROR
      return 0;
    }

    public override MDateTime GetOrderCloseTime()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        return 0;
      }
      if (this.SelectedOrder.bIsClosed)
      {
        this._LastError = 0;
        return this.SelectedOrder.dtProcessed.Value;
      }
      this._LastError = 2; // COMMON_ERROR
      return 0;
    }

    public override MString GetOrderRemark()
    {
      if (this.SelectedOrder == null)
      {
        this._LastError = 4105; // ERR_NO_ORDER_SELECTED
        // Unlike the numeric getters, no selection yields null rather than 0.
        return null;
      }
      this._LastError = 0;
      return this.SelectedOrder.sRemark;
    }
    #endregion
  }
}
