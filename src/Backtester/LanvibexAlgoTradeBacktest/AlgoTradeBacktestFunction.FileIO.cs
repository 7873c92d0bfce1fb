/*
 * Emulates the platform's runtime functions inside a backtest. File I/O is passed to an
 * AlgoTradeFile instance and turned into a return value plus a _LastError code. Time comes from a
 * clock that the replay sets. A few indicators are computed from raw chart data and cached. Each
 * file wrapper catches exceptions from its AlgoTradeFile call and sets _LastError to 0 or to an
 * error code, so scripts must check the last error rather than expect exceptions. Indicator
 * methods share one flow: default timeframe 0 to the current interval, reject other symbols or
 * timeframes, build a study key, compute on a cache miss, then pick a value by shift.
 * Chart-drawing setters and global variables throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.IO;
using static AlgoTrade.Program;
using AlgoTrade.Helper;
using AlgoTrade.BaseFunction;
using AlgoTrade;
using zalviVo;
using pelraTro.Study;

namespace Backtester.LanvibexAlgoTradeBacktest
{
    public partial class AlgoTradeBacktestFunction : AlgoTradeBaseFunction
    {
        #region UnSupport
        /// <summary>
        /// Indicator display settings only matter on a live chart, so each of these setters throws
        /// NotImplementedException naming the function, and the exception propagates to the calling
        /// script.
        /// </summary>
        public override void SetStudyDecimal(MInt digits) { throw new NotImplementedException("SetStudyDecimal function is not supported in backtest"); }
        public override void SetStudyShortName(MString name) { throw new NotImplementedException("SetStudyShortName function is not supported in backtest"); }
        public override void SetIndexArrow(MInt index, MInt code) { throw new NotImplementedException("SetIndexArrow function is not supported in backtest"); }
        public override void SetIndexDrawBegin(MInt index, MInt begin) { throw new NotImplementedException("SetIndexDrawBegin function is not supported in backtest"); }
        public override void SetIndexEmptyValue(MInt index, MDouble value) { throw new NotImplementedException("SetIndexEmptyValue function is not supported in backtest"); }
        public override void SetIndexLabel(MInt index, MString text) { throw new NotImplementedException("SetIndexLabel function is not supported in backtest"); }
        public override void SetIndexShift(MInt index, MInt shift) { throw new NotImplementedException("SetIndexShift function is not supported in backtest"); }
        public override void SetIndexStyle(MInt index, MInt type, MInt style, MInt width, MColor clr) { throw new NotImplementedException("SetIndexStyle function is not supported in backtest"); }
        public override void SetLevelStyle(MInt draw_style, MInt line_width, MColor clr) { throw new NotImplementedException("SetLevelStyle function is not supported in backtest"); }
        public override void SetLevelValue(MInt level, MDouble value) { throw new NotImplementedException("SetLevelValue function is not supported in backtest"); }
        #endregion

        #region TimeFunction
        /// <summary>
        /// The backtest replay pushes each simulated time here; GetServerTimeNow returns it
        /// unchanged, so server time moves only when this is called.
        /// </summary>
        public void SetCurrentTime(DateTime dtCurrentTime)
        {
            this.dtCurrentTime = dtCurrentTime;
        }

        /// <summary>
        /// Returns the simulated time, so scripts see replayed bar time instead of wall-clock time.
        /// </summary>
        public override MDateTime GetServerTimeNow()
        {
            return dtCurrentTime.Value;
        }
        /// <summary>
        /// Unlike server time, this is the machine's real clock, so its value differs between runs
        /// of the same backtest.
        /// </summary>
        public override MDateTime GetLocalTimeNow()
        {
            return DateTime.Now;
        }
        #endregion

        #region IDisposable Support

        /// <summary>
        /// Standard dispose pattern: disposing the file layer now, then telling the GC the
        /// finalizer has nothing left to do.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~AlgoTradeBacktestFunction() { Dispose(false); }

        /// <summary>
        /// On the finalizer path (disposing false) nothing is touched, because algoTradeFile may
        /// already have been finalized; only an explicit Dispose call releases it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Nulling the field after disposal turns a repeated Dispose call into a no-op
                // instead of a second dispose.
                if (algoTradeFile != null)
                {
                    algoTradeFile.Dispose();
                    algoTradeFile = null;
                }
            }
        }

        #endregion

        #region File
        /// <summary>
        /// Returns the handle from AlgoTradeFile, or -1 on failure. The reason is then in
        /// _LastError: 4101 for a name outside the file directory, 4102 when 32 handles are already
        /// open, and 4103 when opening throws.
        /// </summary>
        public override MInt FileOpen(MString filename, MInt mode, char delimiter)
        {
            // A name outside the sandbox is rejected with 4101 before the handle limit is
            // checked.
            if (!AlgoTradeFile.CheckFileAccess(filename, AlgoTradeFile.directory))
            {
                _LastError = 4101;
                return (-1);
            }

            // The limit is inclusive. With 31 handles open, a 32nd open is allowed; with 32 open,
            // the next request fails with 4102.
            if (algoTradeFile.HandleCount >= 32)
            {
                _LastError = 4102;
                return (-1);
            }
            // Any exception from the open becomes 4103, and the exception text goes only to Debug
            // output.
            try
            {
                int result = algoTradeFile.FileOpen(filename, mode, delimiter);
                _LastError = 0;
                return (result);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4103;
                return (-1);
            }
        }

        /// <summary>
        /// Uses the same checks and error codes as FileOpen, but the sandbox is the history
        /// directory and the open goes to the history variant of AlgoTradeFile.
        /// </summary>
        public override MInt FileOpenHistory_NotSupport(MString filename, MInt mode, char delimiter)
        {
            if (!AlgoTradeFile.CheckFileAccess(filename, AlgoTradeFile.historyDirectory))
            {
                _LastError = 4101;
                return (-1);
            }

            if (algoTradeFile.HandleCount >= 32)
            {
                _LastError = 4102;
                return (-1);
            }
            try
            {
                int result = algoTradeFile.FileOpenHistory_NotSupport(filename, mode, delimiter);
                _LastError = 0;
                return (result);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4103;
                return (-1);
            }
        }

        /// <summary>
        /// The long size is narrowed through double into MInt. A failing handle yields 0 with error
        /// 4100, which looks the same as an empty file unless _LastError is checked.
        /// </summary>
        public override MInt FileSize(MInt handle)
        {
            try
            {
                long size = algoTradeFile.FileSize(handle);
                _LastError = 0;
                return ((MInt)(double)size);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return (0);
            }
        }

        /// <summary>
        /// Unlike FileSize, failure returns -1, since 0 is a valid position at the start of a file.
        /// </summary>
        public override MInt FileCurrentPosition(MInt handle)
        {
            try
            {
                long pos = algoTradeFile.FileCurrentPosition(handle);
                _LastError = 0;
                return ((MInt)(double)pos);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return (-1);
            }
        }

        /// <summary>
        /// Returns true after a successful seek, or false with error 4100 when the AlgoTradeFile
        /// call throws.
        /// </summary>
        public override MBool FileSeek(MInt handle, MInt offset, MInt origin)
        {
            // Origin 0 is Begin, 1 is Current and 2 is End. Any other value throws here, outside
            // the try, so it surfaces as an exception and does not become error 4100.
            SeekOrigin seek;
            if (origin == 0)
                seek = SeekOrigin.Begin;
            else if (origin == 1)
                seek = SeekOrigin.Current;
            else if (origin == 2)
                seek = SeekOrigin.End;
            else
                throw new ArgumentOutOfRangeException();

            // Only the seek call itself is guarded; offset is measured from the origin chosen
            // above.
            try
            {
                algoTradeFile.FileSeek(handle, offset, seek);
                _LastError = 0;
                return (true);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return (false);
            }
        }

        /// <summary>
        /// Returns how many elements AlgoTradeFile read into array from index start, or 0 with
        /// error 4100 on failure. A zero return must be checked against _LastError to tell an empty
        /// read from an error.
        /// </summary>
        public override MInt FileReadToArray(MInt handle, Array array, MInt start, MInt count)
        {
            try
            {
                int readcount = algoTradeFile.FileReadToArray(handle, array, start, count);
                _LastError = 0;
                return (readcount);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return (0);
            }
        }

        /// <summary>
        /// Reads a binary double of the given size; failure returns the MDouble default with error
        /// 4100. FileReadInt below follows the same pattern.
        /// </summary>
        public override MDouble FileReadDouble(MInt handle, MInt size)
        {
            try
            {
                var result = (double)algoTradeFile.FileReadDouble(handle, size);
                _LastError = 0;
                return (result);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return default(MDouble);
            }
        }

        public override MInt FileReadInt(MInt handle, MInt size)
        {
            try
            {
                int result = algoTradeFile.FileReadInt(handle, size);
                _LastError = 0;
                return (result);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return default(MInt);
            }
        }

        /// <summary>
        /// Reads the next CSV field as a double through AlgoTradeFile; on failure it returns the
        /// MDouble default with error 4100.
        /// </summary>
        public override MDouble FileCSVReadDouble(MInt handle)
        {
            try
            {
                var result = (double)algoTradeFile.FileCSVReadDouble(handle);
                _LastError = 0;
                return (result);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return default(MDouble);
            }
        }
        

        /// <summary>
        /// On failure returns default(MString) together with error 4100, so callers should check
        /// _LastError before using the text.
        /// </summary>
        public override MString FileReadString(MInt handle, MInt length)
        {
            try
            {
                string result = algoTradeFile.FileReadString(handle, length);
                _LastError = 0;
                return (result);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return default(MString);
            }
        }

        /// <summary>
        /// Both end checks return false on failure. A loop that reads until FileIsEndOfFile is true
        /// must also stop on a nonzero _LastError, or a bad handle keeps it running.
        /// </summary>
        public override MBool FileIsEndOfLine(MInt handle)
        {
            try
            {
                bool flag = algoTradeFile.FileIsEndOfLine(handle);
                _LastError = 0;
                return (flag);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return (false);
            }
        }

        public override MBool FileIsEndOfFile(MInt handle)
        {
            try
            {
                bool flag = algoTradeFile.FileIsEndOfFile(handle);
                _LastError = 0;
                return (flag);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return (false);
            }
        }


        public override MInt FileWriteToCSV(MInt handle, params MString[] strings)
        {
            try
            {
                // MString values are converted to plain strings before writing. The return is the
                // count reported by AlgoTradeFile, or 0 with error 4100 on failure.
                int count = algoTradeFile.FileWriteToCSV(handle, strings.Select(s => (string)s).ToArray());
                _LastError = 0;
                return (count);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return (0);
            }
        }

        /// <summary>
        /// The write wrappers share one contract: the count from AlgoTradeFile on success, and 0
        /// with error 4100 on any exception.
        /// </summary>
        public override MInt FileWriteArray(MInt handle, Array array, MInt start, MInt count)
        {
            try
            {
                int i = algoTradeFile.FileWriteArray(handle, array, start, count);
                _LastError = 0;
                return (i);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return (0);
            }
        }

        public override MInt FileWriteDouble(MInt handle, MDouble value, MInt size)
        {
            try
            {
                int i = algoTradeFile.FileWriteDouble(handle, value, size);
                _LastError = 0;
                return (i);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return (0);
            }
        }

        public override MInt FileWriteInt(MInt handle, MInt value, MInt size)
        {
            try
            {
                int i = algoTradeFile.FileWriteInt(handle, value, size);
                _LastError = 0;
                return (i);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return (0);
            }
        }

        public override MInt FileWriteString(MInt handle, MString value, MInt length)
        {
            try
            {
                int i = algoTradeFile.FileWriteString(handle, value, length);
                _LastError = 0;
                return (i);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
                return (0);
            }
        }

        /// <summary>
        /// FileFlush and FileClose return nothing, so _LastError (0 or 4100) is the only sign of
        /// whether the handle was valid.
        /// </summary>
        public override void FileFlush(MInt handle)
        {
            try
            {
                algoTradeFile.FileFlush(handle);
                _LastError = 0;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
            }
        }



        public override void FileClose(MInt handle)
        {

            try
            {
                algoTradeFile.FileClose(handle);
                _LastError = 0;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
            }
        }

        /// <summary>
        /// Deletion works by name, not by handle. The access result against the history directory
        /// decides between setting error 4101 and calling AlgoTradeFile.FileDelete.
        /// </summary>
        public override void FileDelete(MString filename)
        {
            if (AlgoTradeFile.CheckFileAccess(filename, AlgoTradeFile.historyDirectory))
            {
                _LastError = 4101;
                return;
            }

            // _LastError ends as 0 when the delete completes and as 4100 when it throws.
            try
            {
                algoTradeFile.FileDelete(filename);
                _LastError = 0;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                _LastError = 4100;
            }
        }

        #endregion

        #region GlobalVar (not support)

        /// <summary>
        /// Terminal global variables have no backtest store here, so every accessor throws
        /// NotImplementedException.
        /// </summary>
        public override MBool CheckGlobalVar(MString name) { throw new NotImplementedException("CheckGlobalVar function is not supported in backtest"); }
        public override MBool RemoveGlobalVar(MString name) { throw new NotImplementedException("RemoveGlobalVar function is not supported in backtest"); }
        public override MDouble GetGlobalVar(MString name) { throw new NotImplementedException("GetGlobalVar function is not supported in backtest"); }
        public override MString GetGlobalVarName(MInt index) { throw new NotImplementedException("GetGlobalVarName function is not supported in backtest"); }
        public override MDateTime SetGlobalVar(MString name, MDouble value) { throw new NotImplementedException("SetGlobalVar function is not supported in backtest"); }
        public override MBool SetGlobalVarIf(MString name, MDouble value, MDouble check_value) { throw new NotImplementedException("SetGlobalVarIf function is not supported in backtest"); }
        public override MInt RemoveAllGlobalVars(MString? prefix_name) { throw new NotImplementedException("RemoveAllGlobalVars function is not supported in backtest"); }
        public override MInt GetGlobalVarsCount() { throw new NotImplementedException("GetGlobalVarsCount function is not supported in backtest"); }

        #endregion

        #region Study function
        /// <summary>
        /// Keeps the caller's dictionary by reference rather than copying it, so later changes the
        /// caller makes to it are visible to this instance.
        /// </summary>
        public void SetIntervalFXChartDataMap(Dictionary<int, List<FXChartData>> intervalFXChartDataMap)
        {
            this.intervalFXChartDataMap = intervalFXChartDataMap;
        }
        /// <summary>
        /// Returns null on a miss, which each indicator method treats as the signal to compute the
        /// study and insert it under the same key.
        /// </summary>
        private FXTAResult GetCachedTAResult(AlgoTradeStudyKey studyKey)
        {
            if (studyResultCache.ContainsKey(studyKey))
                return studyResultCache[studyKey];
            else
                return null;
        }
        /// <summary>
        /// Maps an indicator shift to a list position relative to the current bar: position =
        /// current time index minus shift. With current index 100 and shift 3, it reads result[97].
        /// A result set index beyond resultSets, a position that is not strictly above 0 or not
        /// below the count, or a null entry all yield 0.
        /// </summary>
        private MDouble GetTAResultByIndex(FXTAResult fxtaResult, int resultSetIndex, int dataIndex)
        {
            if (fxtaResult.resultSets.Count() <= resultSetIndex)
                return 0;

            List<double?> result = fxtaResult.resultSets[resultSetIndex];
            int count = result.Count();
            // The current index is looked up on every call, so one cached result over the whole
            // raw list serves every bar time as the backtest advances.
            int currentIndex = GetCurrentTimeIndex(_symbol, nHistoricalTimeInterval);
            
            if (currentIndex - dataIndex > 0 && currentIndex - dataIndex < count && result[currentIndex - dataIndex].HasValue)
                return (MDouble)result[currentIndex - dataIndex].Value;

            return 0; 
        }
        /// <summary>
        /// The AC key has an empty parameter list because Compute is always called with the same
        /// arguments, so symbol and timeframe alone identify the cached result.
        /// </summary>
        public override MDouble GetStudyAC(MString symbol, MInt timeframe, MInt shift)
        {
            // Timeframe 0 means the current backtest interval. The substitution comes before the
            // timeframe check, so 0 always passes it.
            if (timeframe == 0) timeframe = this.nHistoricalTimeInterval;

            // A different symbol is answered with 0 rather than an error, while a different
            // timeframe throws a BacktestException below.
            if (!symbol.csString.Equals(_symbol))
                return 0;

            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            List<FXChartData> raw = GetRawChartDataList(symbol, timeframe);
            if (raw == null)
                return 0;

            // The cache key leaves out shift, so one computation serves every shift requested
            // later.
            List<KeyValuePair<string, object>> @params = new List<KeyValuePair<string, object>>();
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.AC, @params);

            var taresult = GetCachedTAResult(studyKey);
            if (taresult == null)
            {
                // A null Compute result returns 0 without caching, so the computation is tried
                // again on the next call.
                taresult = FXTAStudyAC.Compute(raw, 5, 34, 0);
                if (taresult == null)
                    return 0;
                studyResultCache.Add(studyKey, taresult);
            }
                

            return GetTAResultByIndex(taresult, 0, shift);
        }

        public override MDouble GetStudyAD_NotSupport(MString symbol, MInt timeframe, MInt shift)
        {
            throw new NotImplementedException("GetStudyAD function is not supported in backtest");
        }

        /// <summary>
        /// Every input except mode and shift goes into the key. The three Alligator lines therefore
        /// share one cached result, while different periods, shifts, method or price get separate
        /// entries.
        /// </summary>
        public override MDouble GetStudyAlligator(MString symbol, MInt timeframe, MInt jaw_period, MInt jaw_shift, MInt teeth_period, MInt teeth_shift, MInt lips_period, MInt lips_shift, MInt ma_method, MInt applied_price, MInt mode, MInt shift)
        {
            if (timeframe == 0) timeframe = this.nHistoricalTimeInterval;

            if (!symbol.csString.Equals(_symbol))
                return 0;

            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            List<FXChartData> raw = GetRawChartDataList(symbol, timeframe);
            if (raw == null)
                return 0;

            List<KeyValuePair<string, object>> @params = new List<KeyValuePair<string, object>>();
            @params.Add(new KeyValuePair<string, object>("jaw_period", (int)jaw_period));
            @params.Add(new KeyValuePair<string, object>("jaw_shift", (int)jaw_shift));
            @params.Add(new KeyValuePair<string, object>("teeth_period", (int)teeth_period));
            @params.Add(new KeyValuePair<string, object>("teeth_shift", (int)teeth_shift));
            @params.Add(new KeyValuePair<string, object>("lips_period", (int)lips_period));
            @params.Add(new KeyValuePair<string, object>("lips_shift", (int)lips_shift));
            @params.Add(new KeyValuePair<string, object>("ma_method", (int)ma_method));
            @params.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.Alligator, @params);

            var taresult = GetCachedTAResult(studyKey);
            if (taresult == null)
            {
                // The MQL-style price and averaging codes are converted only on a cache miss,
                // since a cached result already reflects them.
                var price_mode = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                var ma_mode = AlgoTradeHelper.MQLMovingAverageModeToIFXStudyMovingAverageMove(ma_method);
                taresult = FXTAStudyAlligator.Compute(raw, (int)jaw_period, (int)jaw_shift, (int)teeth_period, (int)teeth_shift, (int)lips_period, (int)lips_shift, 0, ma_mode, price_mode);
                if (taresult == null)
                    return 0;
                studyResultCache.Add(studyKey, taresult);
            }

            // Modes 1, 2 and 3 pick result sets 0, 1 and 2; any other mode falls back to set 0.
            int index = 0;
            switch ((int)mode)
            {
                case 1:
                    index = 0;
                    break;
                case 2:
                    index = 1;
                    break;
                case 3:
                    index = 2;
                    break;
            }

            return GetTAResultByIndex(taresult, index, shift);
        }

        /// <summary>
        /// The key holds period (stored as interval) and applied_price. Mode is left out, so all
        /// three ADX lines are read from one cached result.
        /// </summary>
        public override MDouble GetStudyADX(MString symbol, MInt timeframe, MInt period, MInt applied_price, MInt mode, MInt shift)
        {
            if (timeframe == 0) timeframe = this.nHistoricalTimeInterval;

            if (!symbol.csString.Equals(_symbol))
                return 0;

            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            List<FXChartData> raw = GetRawChartDataList(symbol, timeframe);
            if (raw == null)
                return 0;
            
            List<KeyValuePair<string, object>> @params = new List<KeyValuePair<string, object>>();
            @params.Add(new KeyValuePair<string, object>("interval", (int)period));
            @params.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.ADX, @params);

            var taresult = GetCachedTAResult(studyKey);
            if (taresult == null)
            {
                var chart_price_mode = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                taresult = FXTAStudyADX.Compute(raw, (int)period, 0, chart_price_mode);
                if (taresult == null)
                    return 0;
                studyResultCache.Add(studyKey, taresult);
            }

            // MODE_ADX, MODE_PLUSDI and MODE_MINUSDI select result sets 0, 1 and 2; an unmatched
            // mode reads set 0.
            int index = 0;
            if (mode == (int)ADXMode.MODE_ADX)
            {
                index = 0;
            }
            else if (mode == (int)ADXMode.MODE_PLUSDI)
            {
                index = 1;
            }
            else if (mode == (int)ADXMode.MODE_MINUSDI)
            {
                index = 2;
            }

            return GetTAResultByIndex(taresult, index, shift);
        }


        private List<FXChartData> getRawChatDataList(MString symbol, MInt timeframe, MInt shift)
        {
            throw new NotImplementedException("getRawChatDataList function is not supported in backtest");
        }

        /// <summary>
        /// Unlike GetTAResultByIndex, this counts back from the end of the list rather than from
        /// the current bar, so dataIndex 0 is the last entry. With 50 entries, dataIndex 2 reads
        /// result[47].
        /// </summary>
        private MDouble GetSpecificTimeTAResult(FXTAResult taresult, int resultSetIndex, int dataIndex)
        {
            if (taresult.resultSets.Count() <= resultSetIndex)
                return 0;

            List<double?> result = taresult.resultSets[resultSetIndex];
            int count = result.Count();

            // An empty list, or a dataIndex at or past the count, returns 0.
            if (count > 0 && dataIndex < count)
                return (MDouble)result[count - dataIndex - 1].Value;

            return 0;
        }
        /// <summary>
        /// The ATR key holds only the period because smoothing is fixed to a simple moving average
        /// in the Compute call below.
        /// </summary>
        public override MDouble GetStudyATR(MString symbol, MInt timeframe, MInt period, MInt shift)
        {
            if (timeframe == 0) timeframe = this.nHistoricalTimeInterval;

            if (!symbol.csString.Equals(_symbol))
                return 0;

            if (timeframe != nHistoricalTimeInterval)
                throw new BacktestException("Invalid timeframe - Indicator can only be used on current timeframe");

            List<FXChartData> raw = GetRawChartDataList(symbol, timeframe);
            if (raw == null)
                return 0;

            List<KeyValuePair<string, object>> @params = new List<KeyValuePair<string, object>>();
            @params.Add(new KeyValuePair<string, object>("interval", (int)period));
            AlgoTradeStudyKey studyKey = new AlgoTradeStudyKey(symbol.csString, timeframe.csInt, AlgoTradeStudy.ATR, @params);

            var taresult = GetCachedTAResult(studyKey);
            if (taresult == null)
            {
                taresult = FXTAStudyATR.Compute(raw, (int)period, 0, FXTAStudy.StudyMovingAverageMethod.Simple);
                if (taresult == null)
                    return 0;

                studyResultCache.Add(studyKey, taresult);
            }

            return GetTAResultByIndex(taresult, 0, shift);
        }
        #endregion
    }
}
