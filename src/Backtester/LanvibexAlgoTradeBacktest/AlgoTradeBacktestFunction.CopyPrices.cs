/*
 * Serves indicator values and historical price arrays to trading scripts during a backtest, and
 * rejects chart-drawing and product queries that a backtest does not support. The stochastic and
 * WPR lookups accept only the symbol and interval under test. Each builds a key from its
 * parameters and computes through the study library once per key, storing the result in
 * studyResultCache so later calls with other modes or shifts reuse it. The CopyOpen, CopyHigh,
 * CopyLow and CopyClose overloads each pass a column code to a shared CopyPrice. CopyPrice reads
 * the interval's ChartData from the dictionary installed by SetHistoricalDataDict, so that setter
 * has to run before any copy call. GetLastExecuteErrorDesc turns numeric error codes into fixed
 * message text.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

using static AlgoTrade.Program;
using AlgoTrade.Helper;
using AlgoTrade.BaseFunction;

using System.Linq.Expressions;

using zalviVo;

using pelraTro.Study;




namespace Backtester.LanvibexAlgoTradeBacktest
{
    public partial class AlgoTradeBacktestFunction : AlgoTradeBaseFunction
    {
        /// <summary>
        /// Returns one stochastic value for the bar at shift, computing the study over the whole
        /// raw chart list only when no cached result exists for this parameter set; mode and shift
        /// are not part of the key, so every output line and bar of one setup is read from the same
        /// cached FXTAResult.
        /// </summary>
        public override MDouble GetStudyStochastic(MString symbol, MInt timeframe, MInt kperiod, MInt dperiod, MInt showing, MInt method, MInt price_field, MInt mode, MInt shift)
        {
            // A timeframe of 0 stands for the running backtest's interval; replacing it here lets
            // the equality test below pass for 0.
            if (timeframe == 0)
                timeframe = this.nHistoricalTimeInterval;
            // A different symbol yields 0 instead of an error, and because this test runs before
            // the timeframe test, a foreign symbol with a wrong timeframe still returns 0 without
            // throwing.
            if (!symbol.csString.Equals(this._symbol))
                return (MDouble) 0;
            // Only the interval under test is allowed; any other non-zero timeframe throws a
            // BacktestException up to the calling script.
            if (timeframe != this.nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            // The data list is fetched before the cache is consulted, so if it comes back null the
            // method returns 0 even when a result for this key was cached earlier.
            var rawChartDataList = GetRawChartDataList(symbol, timeframe);

            if (rawChartDataList == null) return 0;

            // These options go into the key together with the symbol, interval and study kind, so
            // calls differing in kperiod, dperiod, showing or method get separate cache entries.
            List<KeyValuePair<string, object>> studyOptionsKeyValuePairList = new List<KeyValuePair<string, object>>();
            studyOptionsKeyValuePairList.Add(new KeyValuePair<string, object>("kperiod", (int)kperiod));
            studyOptionsKeyValuePairList.Add(new KeyValuePair<string, object>("dperiod", (int)dperiod));
            studyOptionsKeyValuePairList.Add(new KeyValuePair<string, object>("showing", (int)showing));
            studyOptionsKeyValuePairList.Add(new KeyValuePair<string, object>("method", (int)method));

            AlgoTradeBacktestFunction.AlgoTradeStudyKey algoTradeStudyKey = new AlgoTradeBacktestFunction.AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeBacktestFunction.AlgoTradeStudy.Stochastic, studyOptionsKeyValuePairList);
            // A null from the cache lookup is treated as a miss and triggers a fresh computation.
            pelraTro.Study.FXTAResult fxTaResult = GetCachedTAResult(algoTradeStudyKey);
            if (fxTaResult == null)
            {
        
                // Converts the script's numeric moving-average code into the form
                // FXTAStudyFSTO.Compute takes.
                var method_ = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove((int)method);

                // A null computation returns 0 before anything is stored, so the next call with
                // the same key tries the computation again.
                fxTaResult = FXTAStudyFSTO.Compute(rawChartDataList, (int)kperiod, (int)dperiod, (int)showing, method_, 0);
                if (fxTaResult == null) return 0;
                this.studyResultCache.Add(algoTradeStudyKey, fxTaResult);
            }
            // Reads the output line selected by mode at the given shift.
            return GetTAResultByIndex(fxTaResult, (int)mode, (int)shift);
        }

        /// <summary>
        /// Same flow as the stochastic lookup, with a single "interval" option set to period as the
        /// only parameter in the cache key.
        /// </summary>
        public override MDouble GetStudyWPR(MString symbol, MInt timeframe, MInt period, MInt shift)
        {
            if (timeframe == 0)
                timeframe = this.nHistoricalTimeInterval;
            if (!symbol.csString.Equals(this._symbol))
                return (MDouble)0;
            if (timeframe != this.nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            var rawChartDataList = GetRawChartDataList(symbol, timeframe);

            if (rawChartDataList == null) return 0;

            List<KeyValuePair<string, object>> studyOptionsKeyValuePairList = new List<KeyValuePair<string, object>>();
            studyOptionsKeyValuePairList.Add(new KeyValuePair<string, object>("interval", (int)period));

            AlgoTradeBacktestFunction.AlgoTradeStudyKey algoTradeStudyKey = new AlgoTradeBacktestFunction.AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeBacktestFunction.AlgoTradeStudy.WPR, studyOptionsKeyValuePairList);
            pelraTro.Study.FXTAResult fxTaResult = GetCachedTAResult(algoTradeStudyKey);
            if (fxTaResult == null)
            {
                fxTaResult = pelraTro.Study.FXTAStudyWR.Compute(rawChartDataList, (int)period, 0);
                if (fxTaResult == null) return 0;
                this.studyResultCache.Add(algoTradeStudyKey, fxTaResult);
            }
            return GetTAResultByIndex(fxTaResult, 0, (int)shift);
        }

        /// <summary>
        /// This and each of the other chart graphic overrides below throw NotImplementedException
        /// immediately, so a script that calls any of them during a backtest stops with that
        /// exception rather than getting a false or empty value.
        /// </summary>
        public override AlgoTrade.Program.MBool CreateChartGraphic(AlgoTrade.Program.MString name, AlgoTrade.Program.MInt type, AlgoTrade.Program.MInt window, AlgoTrade.Program.MDateTime time1, AlgoTrade.Program.MDouble price1, AlgoTrade.Program.MDateTime time2, AlgoTrade.Program.MDouble price2, AlgoTrade.Program.MDateTime time3, AlgoTrade.Program.MDouble price3)
        {
            throw new NotImplementedException("CreateChartGraphic function is not supported in backtest");
        }

        public override AlgoTrade.Program.MBool RemoveChartGraphic(AlgoTrade.Program.MString name)
        {
            throw new NotImplementedException("RemoveChartGraphic function is not supported in backtest");
        }

        public override AlgoTrade.Program.MString GetChartGraphicDesc(AlgoTrade.Program.MString name)
        {
            throw new NotImplementedException("GetChartGraphicDesc function is not supported in backtest");
        }

        public override AlgoTrade.Program.MInt FindChartGraphic(AlgoTrade.Program.MString name)
        {
            throw new NotImplementedException("FindChartGraphic function is not supported in backtest");
        }

        public override AlgoTrade.Program.MDouble GetChartGraphic(AlgoTrade.Program.MString name, AlgoTrade.Program.MInt index)
        {
            throw new NotImplementedException("GetChartGraphic function is not supported in backtest");
        }

        public override AlgoTrade.Program.MString GetChartGraphicFiboDesc(AlgoTrade.Program.MString name, AlgoTrade.Program.MInt index)
        {
            throw new NotImplementedException("GetChartGraphicFiboDesc function is not supported in backtest");
        }

        public override AlgoTrade.Program.MInt GetChartGraphicBarIndexByPrice(AlgoTrade.Program.MString name, AlgoTrade.Program.MDouble value)
        {
            throw new NotImplementedException("GetChartGraphicBarIndexByPrice function is not supported in backtest");
        }

        public override AlgoTrade.Program.MDouble GetChartGraphicPriceByBarIndex(AlgoTrade.Program.MString name, AlgoTrade.Program.MInt shift)
        {
            throw new NotImplementedException("GetChartGraphicPriceByBarIndex function is not supported in backtest");
        }

        public override AlgoTrade.Program.MBool MoveChartGraphic(AlgoTrade.Program.MString name, AlgoTrade.Program.MInt point, AlgoTrade.Program.MDateTime time1, AlgoTrade.Program.MDouble price1)
        {
            throw new NotImplementedException("MoveChartGraphic function is not supported in backtest");
        }

        public override AlgoTrade.Program.MString GetChartGraphicName(AlgoTrade.Program.MInt index)
        {
            throw new NotImplementedException("GetChartGraphicName function is not supported in backtest");
        }

        public override AlgoTrade.Program.MBool SetChartGraphicAttr(AlgoTrade.Program.MString name, AlgoTrade.Program.MInt index, AlgoTrade.Program.MDouble value)
        {
            throw new NotImplementedException("SetChartGraphicAttr function is not supported in backtest");
        }

        public override AlgoTrade.Program.MBool SetChartGraphicFiboDesc(AlgoTrade.Program.MString name, AlgoTrade.Program.MInt index, AlgoTrade.Program.MString text)
        {
            throw new NotImplementedException("SetChartGraphicFiboDesc function is not supported in backtest");
        }

        public override AlgoTrade.Program.MBool SetChartGraphicText(AlgoTrade.Program.MString name, AlgoTrade.Program.MString text, AlgoTrade.Program.MInt font_size, AlgoTrade.Program.MString font, AlgoTrade.Program.MColor text_color)
        {
            throw new NotImplementedException("SetChartGraphicText function is not supported in backtest");
        }

        public override AlgoTrade.Program.MInt GetChartGraphicType(AlgoTrade.Program.MString name)
        {
            throw new NotImplementedException("GetChartGraphicType function is not supported in backtest");
        }

        /// <summary>
        /// Leverage cannot be queried in a backtest; the call throws whatever description, side or
        /// size is given.
        /// </summary>
        public override AlgoTrade.Program.MDouble ProductLeverage(string sQSDescription, int nSide, decimal numSize)
        {
            throw new NotImplementedException("ProductLeverage function is not supported in backtest");
        }

        /// <summary>
        /// Throws NotImplementedException for any description passed in.
        /// </summary>
        public override AlgoTrade.Program.MDouble ProductAutoSettleLevel(string sQSDescription)
        {
            throw new NotImplementedException("ProductStopoutLevel function is not supported in backtest");
        }

        /// <summary>
        /// Maps a numeric error code to fixed English text; the listed codes form blocks 0-9,
        /// 64-65, 128-150, 4000-4022, 4050-4067, 4099-4111 and 4200-4207, and any other value,
        /// including gaps such as 142-144, gets the default text.
        /// </summary>
        public override AlgoTrade.Program.MString GetLastExecuteErrorDesc(AlgoTrade.Program.MInt error_code)
        {
            // Cast to a plain int so the switch can match integer case labels.
            var localErrorCode = (int)error_code;
            switch (localErrorCode)
            {
                // Codes 0 and 4000 return the same text, as do 129 and 4107, so a message alone
                // does not identify which code produced it.
                case 0:
                    return "No error returned";
                case 1:
                    return "No error returned, but the result is unknown";
                case 2:
                    return "Common error";
                case 3:
                    return "Invalid trade parameters";
                case 4:
                    return "Trade server is busy";
                case 5:
                    return "Old version of the client terminal";
                case 6:
                    return "No connection with trade server";
                case 7:
                    return "Not enough rights";
                case 8:
                    return "Too frequent requests";
                case 9:
                    return "Malfunctional trade operation";
                case 64:
                    return "Account disabled";
                case 65:
                    return "Invalid account";
                case 128:
                    return "Trade timeout";
                case 129:
                    return "Invalid price";
                case 130:
                    return "Invalid stops";
                case 131:
                    return "Invalid trade volume";
                case 132:
                    return "Market is closed";
                case 133:
                    return "Trade is disabled";
                case 134:
                    return "Not enough money";
                case 135:
                    return "Price changed";
                case 136:
                    return "Off quotes";
                case 137:
                    return "Broker is busy";
                case 138:
                    return "Requote";
                case 139:
                    return "Order is locked";
                case 140:
                    return "Buy orders only allowed";
                case 141:
                    return "Too many requests";
                case 145:
                    return "Modification denied because order is too close to market";
                case 146:
                    return "Trade context is busy";
                case 147:
                    return "Expirations are denied by broker";
                case 148:
                    return "The amount of open and pending orders has reached the limit set by the broker";
                case 149:
                    return "An attempt to open an order opposite to the existing one when hedging is disabled";
                case 150:
                    return "An attempt to close an order contravening the FIFO rule";
                case 4000:
                    return "No error returned";
                case 4001:
                    return "Wrong function pointer";
                case 4002:
                    return "Array index is out of range";
                case 4003:
                    return "No memory for function call stack";
                case 4004:
                    return "Recursive stack overflow";
                case 4005:
                    return "Not enough stack for parameter";
                case 4006:
                    return "No memory for parameter string";
                case 4007:
                    return "No memory for temp string";
                case 4008:
                    return "Not initialized string";
                case 4009:
                    return "Not initialized string in array";
                case 4010:
                    return "No memory for array string";
                case 4011:
                    return "Too long string";
                case 4012:
                    return "Remainder from zero divide";
                case 4013:
                    return "Zero divide";
                case 4014:
                    return "Unknown command";
                case 4015:
                    return "Wrong jump (never generated error)";
                case 4016:
                    return "Not initialized array";
                case 4017:
                    return "DLL calls are not allowed";
                case 4018:
                    return "Cannot load library";
                case 4019:
                    return "Cannot call function";
                case 4020:
                    return "Expert function calls are not allowed";
                case 4021:
                    return "Not enough memory for temp string returned from function";
                case 4022:
                    return "System is busy (never generated error)";
                case 4050:
                    return "Invalid function parameters count";
                case 4051:
                    return "Invalid function parameter value";
                case 4052:
                    return "String function internal error";
                case 4053:
                    return "Some array error";
                case 4054:
                    return "Incorrect series array using";
                case 4055:
                    return "Custom indicator error";
                case 4056:
                    return "Arrays are incompatible";
                case 4057:
                    return "Global variables processing error";
                case 4058:
                    return "Global variable not found";
                case 4059:
                    return "Function is not allowed in testing mode";
                case 4060:
                    return "Function is not allowed for call";
                case 4061:
                    return "Send mail error";
                case 4062:
                    return "String parameter expected";
                case 4063:
                    return "Integer parameter expected";
                case 4064:
                    return "Double parameter expected";
                case 4065:
                    return "Array as parameter expected";
                case 4066:
                    return "Requested history data is in updating state";
                case 4067:
                    return "Internal trade error";
                case 4099:
                    return "End of file";
                case 4100:
                    return "Some file error";
                case 4101:
                    return "Wrong file name";
                case 4102:
                    return "Too many opened files";
                case 4103:
                    return "Cannot open file";
                case 4104:
                    return "Incompatible access to a file";
                case 4105:
                    return "No order selected";
                case 4106:
                    return "Unknown symbol";
                case 4107:
                    return "Invalid price";
                case 4108:
                    return "Invalid ticket";
                case 4109:
                    return "Trade is not allowed. Enable checkbox \"Allow live trading\" in the Expert Advisor properties";
                case 4110:
                    return "Longs are not allowed. Check the Expert Advisor properties";
                case 4111:
                    return "Shorts are not allowed. Check the Expert Advisor properties";
                case 4200:
                    return "Object already exists";
                case 4201:
                    return "Unknown object property";
                case 4202:
                    return "Object does not exist";
                case 4203:
                    return "Unknown object type";
                case 4204:
                    return "No object name";
                case 4205:
                    return "Object coordinates error";
                case 4206:
                    return "No specified subwindow";
                case 4207:
                    return "Graphical object error";
                // Negative and unlisted codes land here and return a message rather than throwing.
                default:
                    return "Unknown Error";
            }
        }

        /// <summary>
        /// Keeps the caller's dictionary itself, keyed by interval, so later changes to it are seen
        /// by the copy methods; if the field is null when a copy runs, the indexer's exception is
        /// caught there and reported as missing historical data.
        /// </summary>
        public void SetHistoricalDataDict(Dictionary<int, zalleVan.Common.ChartData> historicalDataDict)
        {
            this.historicalDataDict = historicalDataDict;
        }

        /// <summary>
        /// Open prices use column code 0; the High, Low and Close overloads pass 2, 1 and 3, which
        /// CopyPrice maps to raw columns 1 (open), 2 (high), 3 (low) and 4 (close).
        /// </summary>
        public override MInt CopyOpen(MString symbol_name, MInt timeframe, MInt start_pos, MInt count, out MDouble[] open_array)
        {
            return CopyPrice(symbol_name, timeframe, start_pos, count, out open_array, 0);
        }

        /// <summary>
        /// Start-time form: copies up to count opens from start_time through the current server
        /// time.
        /// </summary>
        public override MInt CopyOpen(MString symbol_name, MInt timeframe, MDateTime start_time, MInt count, out MDouble[] open_array)
        {
            return CopyPrice(symbol_name, timeframe, start_time, count, out open_array, 0);
        }

        /// <summary>
        /// Start/stop form passes the same code 0 to the CopyPrice overload that takes two times.
        /// </summary>
        public override MInt CopyOpen(MString symbol_name, MInt timeframe, MDateTime start_time, MDateTime stop_time, out MDouble[] open_array)
        {
            return CopyPrice(symbol_name, timeframe, start_time, stop_time, out open_array, 0);
        }

        /// <summary>
        /// Code 2 selects raw column 2, the high values.
        /// </summary>
        public override MInt CopyHigh(MString symbol_name, MInt timeframe, MInt start_pos, MInt count, out MDouble[] high_array)
        {
            return CopyPrice(symbol_name, timeframe, start_pos, count, out high_array, 2);
        }

        public override MInt CopyHigh(MString symbol_name, MInt timeframe, MDateTime start_time, MInt count, out MDouble[] high_array)
        {
            return CopyPrice(symbol_name, timeframe, start_time, count, out high_array, 2);
        }

        public override MInt CopyHigh(MString symbol_name, MInt timeframe, MDateTime start_time, MDateTime stop_time, out MDouble[] high_array)
        {
            return CopyPrice(symbol_name, timeframe, start_time, stop_time, out high_array, 2);
        }

        /// <summary>
        /// Code 1 selects raw column 3, so a code does not equal its column number; here it gives
        /// the lows.
        /// </summary>
        public override MInt CopyLow(MString symbol_name, MInt timeframe, MInt start_pos, MInt count, out MDouble[] low_array)
        {
            return CopyPrice(symbol_name, timeframe, start_pos, count, out low_array, 1);
        }

        public override MInt CopyLow(MString symbol_name, MInt timeframe, MDateTime start_time, MInt count, out MDouble[] low_array)
        {
            return CopyPrice(symbol_name, timeframe, start_time, count, out low_array, 1);
        }

        public override MInt CopyLow(MString symbol_name, MInt timeframe, MDateTime start_time, MDateTime stop_time, out MDouble[] low_array)
        {
            return CopyPrice(symbol_name, timeframe, start_time, stop_time, out low_array, 1);
        }

        /// <summary>
        /// Code 3 selects raw column 4, the close values.
        /// </summary>
        public override MInt CopyClose(MString symbol_name, MInt timeframe, MInt start_pos, MInt count, out MDouble[] close_array)
        {
            return CopyPrice(symbol_name, timeframe, start_pos, count, out close_array, 3);
        }

        public override MInt CopyClose(MString symbol_name, MInt timeframe, MDateTime start_time, MInt count, out MDouble[] close_array)
        {
            return CopyPrice(symbol_name, timeframe, start_time, count, out close_array, 3);
        }

        public override MInt CopyClose(MString symbol_name, MInt timeframe, MDateTime start_time, MDateTime stop_time, out MDouble[] close_array)
        {
            return CopyPrice(symbol_name, timeframe, start_time, stop_time, out close_array, 3);
        }



        /// <summary>
        /// Position-based copy: collects bars counting back from the bar the backtest is on now, in
        /// ascending index order, ending start_pos bars before that current bar, and returns how
        /// many values it copied.
        /// </summary>
        private AlgoTrade.Program.MInt CopyPrice(MString symbol_name, MInt timeframe, MInt start_pos, MInt count, out MDouble[] price_array, MInt type)
        {
            this.CheckSymbol(symbol_name, timeframe);


            List<MDouble> mdoubleList = new List<MDouble>();

            zalleVan.Common.ChartData chartData;
            try
            {
                // Timeframe 0 uses the backtest interval as the key directly; any other value is
                // first converted from the script's timeframe code to the dictionary's interval
                // key.
                chartData = this.historicalDataDict[(timeframe == 0) ? this.nHistoricalTimeInterval.csInt : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception ex)
            {
                // Any lookup failure, such as a missing key, is rethrown as a plain Exception
                // naming the converted interval, or the backtest interval when timeframe is 0; the
                // caught exception is not kept.
                if (timeframe != 0)
                    throw new Exception("Timeframe " + (object)AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (object)this.nHistoricalTimeInterval.csInt + " does not contain historical data, please upload the relevent file");
            }
            var rawData = chartData.GetRawData();

            var datetime = rawData[0];

            // Column index into rawData; 1 stays as the fallback, so a type outside 0-3 reads the
            // open column.
            int graph_position = 1;

            if (type == 0)
                graph_position = 1;
            else if (type == 3)
                graph_position = 4;
            else if (type == 2)
                graph_position = 2;
            else if (type == 1)
                graph_position = 3;

            // The current bar index caps the window, so bars after the current point of the
            // backtest are not copied.
            var currentTimeIndex = GetCurrentTimeIndex(symbol_name, timeframe);

            // Window start as an index: current bar index minus start_pos minus count plus one,
            // clamped at 0. Example: current index 100, start_pos 0, count 10 gives 91, and the
            // loop then runs 91..100, which is 10 values; the return value reports how
            // many were copied.
            var startIndex = (int)((MInt)currentTimeIndex - start_pos - count + 1);
            // Clamp example: current index 5, start_pos 3, count 10 gives -7, clamped to 0; the
            // loop then copies indexes 0 to 2, three values instead of ten.
            if (startIndex < 0)
                startIndex = 0;

            // The last index copied is current minus start_pos; if start_pos exceeds the current
            // index, or count is 0 or negative, the start lies past that end and an empty array
            // with a return of 0 results.
            for (var i = startIndex; (MInt)i <= (MInt)currentTimeIndex - start_pos; ++i)
            {
                // rawData is indexed by column first and bar index second.
                MDouble mdouble = (MDouble)rawData[graph_position][i];
                mdoubleList.Add(mdouble);
            }
            
            price_array = mdoubleList.ToArray();
            // A completed copy resets _LastError to 0, even when nothing was copied.
            this._LastError = 0;

            return price_array.Count();
        }

        /// <summary>
        /// Time-based copy: scans the stored bars for those with time from start_time up to the
        /// current server time and keeps at most count of them, in stored order.
        /// </summary>
        private AlgoTrade.Program.MInt CopyPrice(MString symbol_name, MInt timeframe, MDateTime start_time, MInt count, out MDouble[] price_array, MInt type)
        {
            this.CheckSymbol(symbol_name, timeframe);


            List<MDouble> mdoubleList = new List<MDouble>();

            // Both times become milliseconds since the Unix epoch so they can be compared directly
            // with the values in raw column 0.
            DateTime dateTimeBase = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            var nowDateTime = this.GetServerTimeNow().csDatetime;
            var nowUnixTime = (new TimeSpan(nowDateTime.Ticks - dateTimeBase.Ticks)).TotalMilliseconds;

            var startUnixtime = (new TimeSpan(start_time.csDatetime.Ticks - dateTimeBase.Ticks)).TotalMilliseconds;

            zalleVan.Common.ChartData chartData;
            try
            {
                chartData = this.historicalDataDict[(timeframe == 0) ? this.nHistoricalTimeInterval.csInt : AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe)];
            }
            catch (Exception ex)
            {
                if (timeframe != 0)
                    throw new Exception("Timeframe " + (object)AlgoTradeHelper.MQLTimeframeToIFXInterval((int)timeframe) + " does not contain historical data, please upload the relevent file");
                throw new Exception("Timeframe " + (object)this.nHistoricalTimeInterval.csInt + " does not contain historical data, please upload the relevent file");
            }
            var rawData = chartData.GetRawData();

            var datetime = rawData[0];

            int graph_position = 1;

            if (type == 0)
                graph_position = 1;
            else if (type == 3)
                graph_position = 4;
            else if (type == 2)
                graph_position = 2;
            else if (type == 1)
                graph_position = 3;

            int actualCount = 0;

            // Every bar is visited; out-of-range bars are skipped with continue rather than ending
            // the loop, so the range test does not need sorted data, while the count cap keeps the
            // first matches met.
            for (var i = 0; i < datetime.Length; i++ )
            {
                // Example: bar times 100, 200, 300, 400, 500, start 150, now 450, count 2; 100 and
                // 500 fail this test, 200 and 300 are copied, and the loop breaks on reaching 400.
                if (datetime[i] > nowUnixTime || datetime[i] < startUnixtime)
                    continue;

                // The cap is tested before adding, so a count of 0 returns an empty array at the
                // first in-range bar, and a negative count never matches, so every in-range bar is
                // copied.
                if ((MInt)actualCount == count)
                    break;

                MDouble mdouble = (MDouble)rawData[graph_position][i];
                mdoubleList.Add(mdouble);
                actualCount++;
            }


            price_array = mdoubleList.ToArray();
            // As in the position form, success clears _LastError and the array length is returned.
            this._LastError = 0;
            return price_array.Count();
        }

    }
}
