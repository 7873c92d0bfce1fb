
/*
 * Provides the default time-series, chart-data and study members of the abstract
 * AlgoTradeBaseFunction. AppendShiftLeftData builds a new list holding the real chart points
 * followed by zero-valued placeholder bars spaced one interval apart. PrepareTimeSeries resets the
 * buffer, the maximum bar count and the minimum date, and SetMaxBars can override the bar count
 * afterwards. A few members answer directly from the logged-in user or the file sandbox location,
 * and GetLastExecuteErrorDesc turns numeric result codes into text. The rest throw
 * NotImplementedException here, so any of them that are called must be overridden in a derived
 * class.
 */
using velveVan.FEModule.ChartModule;
using zalviVo;
using zalleVan.Common;
using jaldaNia;
using static AlgoTrade.Program;
using System;
using System.Collections.Generic;

namespace AlgoTrade.BaseFunction
{
    public abstract partial class AlgoTradeBaseFunction : Interface.IAlgoTradeFunction
    {
        /// <summary>
        /// Returns a new list and leaves baseDataPoints unchanged. The number of placeholders grows
        /// with the size of the input and is capped. They start one interval after a reference bar
        /// and step forward by one interval each.
        /// </summary>
        protected List<FXChartData> AppendShiftLeftData(List<FXChartData> baseDataPoints, int dataInterval, int decimalPoint)
        {
            // The result list is filled only at the end, so the real points always come before the
            // placeholders.
            List<FXChartData> aFxChartDataList = new List<FXChartData>();
            List<FXChartData> extraFxChartDataList = new List<FXChartData>();
            int chartDataSize = baseDataPoints.Count;
            // With two or fewer points no placeholders are built, and the caller gets a plain copy
            // of baseDataPoints.
            if (chartDataSize > 2)
            {
                string intervalCode = "";
                // Turns the numeric interval into the code that DateTimeHelper understands. Values
                // not listed, such as 3 or 120, leave intervalCode empty, and the spacing then
                // depends entirely on what MillisecondFromIntervalCode returns for it.
                switch (dataInterval)
                {
                    case 0: intervalCode = "T"; break;
                    case 1: intervalCode = "1M"; break;
                    case 5: intervalCode = "5M"; break;
                    case 15: intervalCode = "15M"; break;
                    case 30: intervalCode = "30M"; break;
                    case 31: intervalCode = "M"; break;
                    case 60: intervalCode = "H"; break;
                    case 240: intervalCode = "4H"; break;
                    case 1440: intervalCode = "D"; break;
                    case 32767: intervalCode = "W"; break;
                }
                // This one interval length is used twice: as the gap between the reference bar and
                // the first placeholder, and as the step between placeholders.
                double baseSeconds = DateTimeHelper.MillisecondFromIntervalCode(intervalCode);
                // The reference timestamp is read from productChartList, not from baseDataPoints,
                // at the index of the last base point. productChartList must therefore hold at
                // least as many entries as baseDataPoints, or the indexer throws.
                double baseTime = productChartList[chartDataSize - 1].Timestamp + baseSeconds;
                // Integer division truncates and needs nShiftLeftData to be nonzero. For example,
                // if nShiftLeftData were 10, 205 points would give 20 placeholders, and 9 points
                // would give 0, so a small list can still get none.
                int shiftBarCount = chartDataSize / nShiftLeftData;
                // The cap keeps very long histories from getting an equally long tail. If
                // nMaxShiftLeftData were 15, the 20 from the previous example would drop to 15.
                shiftBarCount = Math.Min(shiftBarCount, nMaxShiftLeftData);
                for (int nDummyIndex = 0; nDummyIndex < shiftBarCount; nDummyIndex++)
                {
                    // Each placeholder has open, high, low, close and volume all 0 and keeps the
                    // caller's interval and decimal places. Placeholder i lies at baseTime + i *
                    // baseSeconds, so the times rise evenly.
                    FEChartDataPoint feDummyDataPoint = new FEChartDataPoint(baseTime + nDummyIndex * baseSeconds, 0d, 0d, 0d, 0d, dataInterval, decimalPoint, 0L);
                    FXChartData fxDummyDataPoint = (FXChartData)feDummyDataPoint;
                    extraFxChartDataList.Add(fxDummyDataPoint);
                }
            }
            // Real bars first, then placeholders. Because the placeholder times continue past the
            // reference bar, the timestamps keep rising across the join.
            aFxChartDataList.AddRange(baseDataPoints);
            aFxChartDataList.AddRange(extraFxChartDataList);
            return aFxChartDataList;
        }

        /// <summary>
        /// Callers should run this before using the time-series state. Calling it again discards
        /// the old buffer and puts the bar limit back to DEFAULT_MAX_BARS, so a SetMaxBars call
        /// must come after it to take effect.
        /// </summary>
        public virtual void PrepareTimeSeries()
        {
            {
                // Only the outer array is allocated, with bufferSize rows. Each row starts as null
                // until code elsewhere assigns an MDouble array to it.
                buffer = new MDouble[bufferSize][];
            }
            {
                AlgoProductMaxBars = DEFAULT_MAX_BARS;
            }
            {
                // The minimum date is the Unix epoch in UTC, midnight on 1 January 1970. It
                // matches the second-based timestamp origin that a Unix-style date uses.
                minDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            }
        }

        /// <summary>
        /// Overrides the default set by PrepareTimeSeries. No range check is made, so zero or a
        /// negative count is stored as given.
        /// </summary>
        public virtual void SetMaxBars(int maxBars)
        {
            AlgoProductMaxBars = maxBars;
        }

        /// <summary>
        /// Each of the Copy* families (Open, High, Low, Close, Time, Rates) has three overloads.
        /// They differ only in how the range is given: a start position with a count, a start time
        /// with a count, or a start time with a stop time. All of them throw in this class, and the
        /// out array is never assigned.
        /// </summary>
        public virtual MInt CopyOpen(MString symbol_name, MInt period, MInt start_pos, MInt count, out MDouble[] open_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyOpen(MString symbol_name, MInt period, MDateTime start_time, MInt count, out MDouble[] open_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyOpen(MString symbol_name, MInt period, MDateTime start_time, MDateTime stop_time, out MDouble[] open_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyHigh(MString symbol_name, MInt period, MInt start_pos, MInt count, out MDouble[] high_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyHigh(MString symbol_name, MInt period, MDateTime start_time, MInt count, out MDouble[] high_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyHigh(MString symbol_name, MInt period, MDateTime start_time, MDateTime stop_time, out MDouble[] high_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyLow(MString symbol_name, MInt period, MInt start_pos, MInt count, out MDouble[] low_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyLow(MString symbol_name, MInt period, MDateTime start_time, MInt count, out MDouble[] low_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyLow(MString symbol_name, MInt period, MDateTime start_time, MDateTime stop_time, out MDouble[] low_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyClose(MString symbol_name, MInt period, MInt start_pos, MInt count, out MDouble[] close_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyClose(MString symbol_name, MInt period, MDateTime start_time, MInt count, out MDouble[] close_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyClose(MString symbol_name, MInt period, MDateTime start_time, MDateTime stop_time, out MDouble[] close_array)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// CopyTime fills MDateTime values rather than MDouble, and CopyRates fills MRates records.
        /// Otherwise they follow the same three range forms as the price copies above.
        /// </summary>
        public virtual MInt CopyTime(MString symbol_name, MInt period, MInt start_pos, MInt count, out MDateTime[] time_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyTime(MString symbol_name, MInt period, MDateTime start_time, MInt count, out MDateTime[] time_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyTime(MString symbol_name, MInt period, MDateTime start_time, MDateTime stop_time, out MDateTime[] time_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyRates(MString symbol_name, MInt period, MInt start_pos, MInt count, out MRates[] rates_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyRates(MString symbol_name, MInt period, MDateTime start_time, MInt count, out MRates[] rates_array)
        {
            throw new NotImplementedException();
        }

        public virtual MInt CopyRates(MString symbol_name, MInt period, MDateTime start_time, MDateTime stop_time, out MRates[] rates_array)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The GetChartData* members take a product and period, with a shift, a time or a date
        /// range. Here they only throw NotImplementedException, so a derived class must override
        /// any that a strategy calls.
        /// </summary>
        public virtual MInt GetChartDataBars(MString product, MInt period)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws in this base class, so a derived class has to override it before it can be called
        /// through the interface.
        /// </summary>
        public virtual void requireProductChartUnsubsciptionByEA() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The productChartList parameter hides the productChartList that AppendShiftLeftData
        /// reads. Inside an override of this method, that name means the list passed in.
        /// </summary>
        public virtual void ChartDataDidUpdated(List<FXChartData> productChartList, ChartData rawChartData, bool fullUpdate, int smallestUpdateIndex, double price, int decimalPlace, FEChartRequestWorker.ChartDataUpdateType updateType)
        {
            throw new NotImplementedException();
        }

        public virtual MInt GetChartDataBars(MString product, MInt period, MDateTime start, MDateTime end)
        {
            throw new NotImplementedException();
        }

        public virtual MInt GetChartDataBarsShift(MString product, MInt period, MDateTime time, MBool? exact)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetChartDataClose(MString product, MInt period, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetChartDataHigh(MString product, MInt period, MInt shift)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// GetChartDataHighest and GetChartDataLowest take count and start as nullable values, so
        /// callers can leave them out. The base version throws before looking at either one.
        /// </summary>
        public virtual MInt GetChartDataHighest(MString product, MInt period, MInt type, MInt? count, MInt? start)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetChartDataLow(MString product, MInt period, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MInt GetChartDataLowest(MString product, MInt period, MInt type, MInt? count, MInt? start)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetChartDataOpen(MString product, MInt period, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDateTime GetChartDataTime(MString product, MInt period, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetChartDataVolume(MString product, MInt period, MInt shift)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The broker name is the logged-in user's branch company.
        /// </summary>
        public virtual MString GetCompanyName()
        {
            return velveVan.FEModule.FEModule.User.sBranchCompanyName;
        }

        /// <summary>
        /// The account currency is wrapped in the platform name, so a USD account gives
        /// "Lanvibex(USD)".
        /// </summary>
        public virtual MString GetLanvibexName()
        {
            // Plain string concatenation is used, so a null currency would just give "Lanvibex()"
            // rather than throwing.
            return "Lanvibex(" + velveVan.FEModule.FEModule.User.sBranchCurrency + ")";
        }

        /// <summary>
        /// Reports the data path, the live-trade folder that holds the file sandbox, not the
        /// folder of the running executable.
        /// </summary>
        public virtual MString GetLanvibexInstallationDirectory()
        {
            // The path is computed on every call from AlgoTradeFile.directory. If that directory
            // changes, the returned path follows it.
            return AlgoTradeFile.directory.Parent.FullName;
        }

        /// <summary>
        /// ProductLeverage and ProductAutoSettleLevel take a plain string description and CLR types
        /// rather than the M-wrapped types. Both throw in this class.
        /// </summary>
        public virtual MDouble ProductLeverage(string sQSDescription, int nSide, decimal numSize)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble ProductAutoSettleLevel(string sQSDescription)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Turns a result code into a fixed English message. It only reads the integer inside
        /// error_code, and it has no side effects.
        /// </summary>
        public virtual MString GetLastExecuteErrorDesc(MInt error_code)
        {
            // There are two bands of codes. 0 to 150 are trade and account results, and 4000 to
            // 4207 are runtime, file, order and object errors. Codes in the gaps, such as 10 or
            // 142, fall through to the default message.
            switch (error_code.csInt) {
                case 0: return ("No error returned");
                case 1: return ("No error returned, but the result is unknown");
                case 2: return ("Common error");
                case 3: return ("Invalid trade parameters");
                case 4: return ("Trade server is busy");
                case 5: return ("Old version of the Lanvibex");
                case 6: return ("No connection with trade server");
                case 7: return ("Not enough rights");
                case 8: return ("Too frequent requests");
                case 9: return ("Malfunctional trade operation");
                case 64: return ("Account disabled");
                case 65: return ("Invalid account");
                case 128: return ("Trade timeout");
                case 129: return ("Invalid price");
                case 130: return ("Invalid stops");
                case 131: return ("Invalid trade volume");
                case 132: return ("Market is closed");
                case 133: return ("Trade is disabled");
                case 134: return ("Not enough money");
                case 135: return ("Price changed");
                case 136: return ("Off quotes");
                case 137: return ("Broker is busy");
                case 138: return ("Requote");
                case 139: return ("Order is locked");
                case 140: return ("Buy orders only allowed");
                case 141: return ("Too many requests");
                case 145: return ("Modification denied because order is too close to market");
                case 146: return ("Trade context is busy");
                case 147: return ("Expirations are denied by broker");
                case 148: return ("The amount of open and pending orders has reached the limit set by the broker");
                case 149: return ("An attempt to open an order opposite to the existing one when hedging is disabled");
                case 150: return ("An attempt to close an order contravening the FIFO rule");

                // Both 0 and 4000 give "No error returned". "Invalid price" also appears twice, as
                // 129 and 4107, so a message does not identify its code on its own.
                case 4000: return ("No error returned");
                case 4001: return ("Wrong function pointer");
                case 4002: return ("Array index is out of range");
                case 4003: return ("No memory for function call stack");
                case 4004: return ("Recursive stack overflow");
                case 4005: return ("Not enough stack for parameter");
                case 4006: return ("No memory for parameter string");
                case 4007: return ("No memory for temp string");
                case 4008: return ("Not initialized string");
                case 4009: return ("Not initialized string in array");
                case 4010: return ("No memory for array string");
                case 4011: return ("Too long string");
                case 4012: return ("Remainder from zero divide");
                case 4013: return ("Zero divide");
                case 4014: return ("Unknown command");
                case 4015: return ("Wrong jump (never generated error)");
                case 4016: return ("Not initialized array");
                case 4017: return ("DLL calls are not allowed");
                case 4018: return ("Cannot load library");
                case 4019: return ("Cannot call function");
                case 4020: return ("Expert function calls are not allowed");
                case 4021: return ("Not enough memory for temp string returned from function");
                case 4022: return ("System is busy (never generated error)");
                case 4050: return ("Invalid function parameters count");
                case 4051: return ("Invalid function parameter value");
                case 4052: return ("String function internal error");
                case 4053: return ("Some array error");
                case 4054: return ("Incorrect historical data array using");
                case 4055: return ("Custom study error");
                case 4056: return ("Arrays are incompatible");
                case 4057: return ("Global variables processing error");
                case 4058: return ("Global variable not found");
                case 4059: return ("Function is not allowed in testing mode");
                case 4060: return ("Function is not allowed for call");
                case 4061: return ("Send mail error");
                case 4062: return ("String parameter expected");
                case 4063: return ("Integer parameter expected");
                case 4064: return ("Double parameter expected");
                case 4065: return ("Array as parameter expected");
                case 4066: return ("Requested history data is in updating state");
                case 4067: return ("Internal trade error");
                case 4099: return ("End of file");
                case 4100: return ("Some file error");
                case 4101: return ("Wrong file name");
                case 4102: return ("Too many opened files");
                case 4103: return ("Cannot open file");
                case 4104: return ("Incompatible access to a file");
                case 4105: return ("No order selected");
                case 4106: return ("Unknown product");
                case 4107: return ("Invalid price");
                case 4108: return ("Invalid ticket");
                case 4109: return ("Trade is not allowed. Enable checkbox \"Allow live trading\" in the Expert Advisor properties");
                case 4110: return ("Longs are not allowed. Check the Expert Advisor properties");
                case 4111: return ("Shorts are not allowed. Check the Expert Advisor properties");
                case 4200: return ("Object already exists");
                case 4201: return ("Unknown object property");
                case 4202: return ("Object does not exist");
                case 4203: return ("Unknown object type");
                case 4204: return ("No object name");
                case 4205: return ("Object coordinates error");
                case 4206: return ("No specified subwindow");
                case 4207: return ("Graphical object error");

                // Any code not listed, including negative numbers, gets this message, so the
                // method never throws and never returns null.
                default : return ("Unknown Error");
            }
        }

        /// <summary>
        /// The GetStudy* members take a product, a period and study parameters, and all of them
        /// throw in this class. A derived class that supports a study has to override the matching
        /// member.
        /// </summary>
        public virtual MDouble GetStudyAC(MString product, MInt period, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetStudyAD_NotSupport(MString product, MInt period, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetStudyAlligator(MString product, MInt period, MInt jaw_period, MInt jaw_shift, MInt teeth_period, MInt teeth_shift, MInt lips_period, MInt lips_shift, MInt ma_method, MInt applied_price, MInt mode, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetStudyADX(MString product, MInt period, MInt interval, MInt applied_price, MInt mode, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetStudyATR(MString product, MInt period, MInt interval, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetStudyAO(MString product, MInt period, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetStudyBearsPower(MString product, MInt period, MInt interval, MInt applied_price, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetStudyBands(MString product, MInt period, MInt interval, MInt deviation, MInt bands_shift, MInt applied_price, MInt mode, MInt shift)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The OnArray variants take a caller array and a total instead of a product and period.
        /// Like the product-based studies, they throw here.
        /// </summary>
        public virtual MDouble GetStudyBandsOnArray(MDouble[] array, MInt total, MInt period, MInt deviation, MInt bands_shift, MInt mode, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetStudyBullsPower(MString product, MInt period, MInt interval, MInt applied_price, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetStudyCCI(MString product, MInt period, MInt interval, MInt applied_price, MInt shift)
        {
            throw new NotImplementedException();
        }

        public virtual MDouble GetStudyCCIOnArray(MDouble[] array, MInt total, MInt period, MInt shift)
        {
            throw new NotImplementedException();
        }
    }
}
