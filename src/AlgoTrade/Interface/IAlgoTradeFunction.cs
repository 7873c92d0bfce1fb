/*
 * Declares the single contract that strategy and indicator code uses to reach its host. It covers
 * quote and bar-series properties, account queries, array helpers, conversions, files, named
 * global values, chart graphics, history copies, indicator ("study") values, orders, executor
 * information and a timer. Most values travel as types reached through Program, such as MDouble,
 * MInt, MString and MBool, while a few members use plain CLR types instead. Many members take no
 * identifying argument, such as the order getters and the last-error getters, so their results can
 * only come from state the implementer keeps between calls. Parameter kinds fix how data comes
 * back: out arrays are always handed back new, ref arrays may be swapped for another array, and
 * plain array parameters can only be changed in place.
 */
using System;

namespace AlgoTrade.Interface
{
    /// <summary>
    /// The members are signatures only, so each implementer chooses the behaviour behind them.
    /// Callers can rely on types, parameter order and the C# rules for ref, out, params and
    /// optional parameters.
    /// </summary>
    public interface IAlgoTradeFunction
    {
        /// <summary>
        /// Ask and Bid are get-only, so callers cannot assign them. Each read runs the
        /// implementer's getter again, so code that needs one consistent quote should read it once
        /// into a local.
        /// </summary>
        Program.MDouble Ask { get; }
        Program.MDouble Bid { get; }
        /// <summary>
        /// Bars and Digits are typed MInt while Point is MDouble, so arithmetic that mixes them
        /// works on two different Program types.
        /// </summary>
        Program.MInt Bars { get; }
        Program.MDouble Point { get; }
        Program.MInt Digits { get; }

        #region Arrays

        /// <summary>
        /// These six series are get-only, so a caller cannot replace an array. Arrays are reference
        /// objects, though, so writing an element through the returned array changes the very array
        /// the getter handed out.
        /// </summary>
        Program.MDateTime[] Time { get; }
        Program.MDouble[] Open { get; }
        Program.MDouble[] Close { get; }
        Program.MDouble[] High { get; }
        Program.MDouble[] Low { get; }
        Program.MDouble[] Volume { get; }

        #endregion Arrays

        #region Account Infomation

        /// <summary>
        /// The account getters take no account argument, so they can only describe whichever
        /// account the implementer is bound to.
        /// </summary>
        Program.MString GetAcctClientCode();

        Program.MString GetAcctUsername();

        Program.MString GetLoginChannel();

        Program.MString GetAcctCompany();

        Program.MString GetAcctCurrencyDesc();

        /// <summary>
        /// The balance, value, credit, margin and profit-or-loss getters all return MDouble, and so
        /// does GetAcctMarginType at 49 rather than MInt.
        /// </summary>
        Program.MDouble GetAcctBalance();

        Program.MDouble GetAcctValue();

        Program.MDouble GetAcctCredit();

        Program.MDouble GetAcctMargin();

        Program.MDouble GetAcctPL();

        Program.MDouble GetAcctTradingPower();

        Program.MDouble GetAcctMarginType();

        /// <summary>
        /// The answer is an MDouble rather than an MBool, so a caller gets a number for the given
        /// product, cmd and volume, not a yes or no.
        /// </summary>
        Program.MDouble CheckAcctTradingPower(Program.MString product, Program.MInt cmd, Program.MDouble volume);

        #endregion Account Infomation

        #region Account Management

        /// <summary>
        /// It takes no arguments, and unlike several other _NotSupport members it carries no
        /// Obsolete attribute, so calls compile without a warning.
        /// </summary>
        Program.MInt AccountStopoutMode_NotSupport();


        #endregion Account Management

        #region Arrays Functions

        /// <summary>
        /// The nullable count, start and direction parameters have no defaults, so every call must
        /// still pass all five arguments, writing null for the ones it leaves open. The order is
        /// count, then start, which positional callers must keep.
        /// </summary>
        Program.MInt ArrayBsearch(Array array, Program.MDouble value, Program.MInt? count, Program.MInt? start, Program.MInt? direction);

        /// <summary>
        /// C# requires a ref argument to be a variable of exactly the parameter type, so a typed
        /// array such as MDouble[] must first be stored in an Array variable. The implementer may
        /// then assign a different array to it, and the caller's variable sees the new one. Here
        /// count comes last, unlike ArrayBsearch and ArraySort.
        /// </summary>
        Program.MInt ArrayCopy(ref Array dst_array, Array src_array, Program.MInt? dst_start, Program.MInt? src_start, Program.MInt? count);

        /// <summary>
        /// Both arrays are passed by value, so the method can read them but cannot replace either
        /// caller variable.
        /// </summary>
        Program.MInt ArrayCompare(Array array1, Array array2, Program.MInt? start1, Program.MInt? start2, Program.MInt? count);

        /// <summary>
        /// Because the parameter is ref, the implementer can reassign the caller's own Array
        /// variable, not just the array object it points to.
        /// </summary>
        void ArrayFree(ref Array array);

        /// <summary>
        /// The array is not passed by ref and .NET arrays have a fixed length, so whatever this
        /// writes must fit into the array the caller supplied. Here product is nullable but period
        /// is required.
        /// </summary>
        Program.MInt ArrayCopyHistoricalData(Array array, Program.MInt series_index, Program.MString? product, Program.MInt period);

        //array(Dynamic Array)
        Program.MBool GetHistoricalData(Array array);

        /// <summary>
        /// The three ArrayInitWithValue overloads are chosen at compile time by the static type of
        /// value: MDouble, MInt or MBool.
        /// </summary>
        Program.MInt ArrayInitWithValue(Array array, Program.MDouble value);

        Program.MInt ArrayInitWithValue(Array array, Program.MInt value);

        Program.MInt ArrayInitWithValue(Array array, Program.MBool value);

        /// <summary>
        /// value is Object, so nothing is type-checked at compile time and value-type arguments are
        /// boxed. Unlike the nullable ranges elsewhere, start and count are both required.
        /// </summary>
        void ArrayFill(Array array, Program.MInt start, Program.MInt count, Object value);

        // array(Dynamic Array)
        Program.MBool IsDynamicSizeArray(Array array);

        // Array(Dynamic Array)
        Program.MBool IsHistoricalDataOrder(Array array);

        /// <summary>
        /// ArrayIndexOfMax and ArrayIndexOfMin return an MInt position rather than the element
        /// itself. Both take count before start.
        /// </summary>
        Program.MInt ArrayIndexOfMax(Array array, Program.MInt? count, Program.MInt? start);

        Program.MInt ArrayIndexOfMin(Array array, Program.MInt? count, Program.MInt? start);

        /// <summary>
        /// Together with ArrayDimension, this gives a per-dimension length. For example, an
        /// MDouble[,] from the overload at 109 has a runtime rank of 2, so range_index would be
        /// asked about two dimensions.
        /// </summary>
        Program.MInt ArrayLengthAtDimension(Array array, Program.MInt range_index);

        /// <summary>
        /// .NET arrays cannot change length, so handing the caller a differently sized array means
        /// assigning a new array through this ref parameter. The usual ref rule applies: the
        /// argument must be an Array variable. reserve_size is nullable and still has to be passed.
        /// </summary>
        Program.MInt ArrayResize(ref Array array, Program.MInt new_size, Program.MInt? reserve_size);

        // Array(Dynamic Array)
        Program.MBool ArrangeHistoricalDataOrder(Array array, Program.MBool flag);

        // Array(Static Array)
        Program.MInt ArrayLength(Array array);

        /// <summary>
        /// The array is passed by value, so any sorting happens inside the caller's existing array.
        /// Success is reported through the MBool result.
        /// </summary>
        Program.MBool ArraySort(Array array, Program.MInt? count, Program.MInt? start, Program.MInt? direction);

        /// <summary>
        /// The two ArrayCopyHistoricalRates overloads differ only in the out type, MRates[] or a
        /// two-dimensional MDouble[,], so the declared type of the caller's out variable picks the
        /// overload. With out, the caller's previous value is never read and is always overwritten.
        /// </summary>
        Program.MInt ArrayCopyHistoricalRates(out Program.MRates[] rates_array, Program.MString? symbol, Program.MInt? timeframe);

        /// <summary>
        /// A rectangular MDouble[,] has one row length shared by all rows, unlike the jagged
        /// buffers from GetStudyBuffer.
        /// </summary>
        Program.MInt ArrayCopyHistoricalRates(out Program.MDouble[,] dest_array, Program.MString? symbol, Program.MInt? timeframe);

        /// <summary>
        /// T is inferred from the out variable: passing out Program.MDouble[] a gives T =
        /// Program.MDouble. Only this overload has an out parameter, so writing out selects it
        /// rather than the Array form at 72. Here symbol is required and timeframe is nullable, the
        /// reverse of that form.
        /// </summary>
        Program.MInt ArrayCopyHistoricalData<T>(out T[] array, Program.MInt series_index, Program.MString symbol, Program.MInt? timeframe);
        
        /// <summary>
        /// The result can feed ArrayLengthAtDimension as the bound for range_index.
        /// </summary>
        Program.MInt ArrayDimension(Array array);  // Array(Multidimensional Array)

        #endregion Arrays Functions

        #region Client Terminal

        /// <summary>
        /// GetLastTradeError and GetLastExecuteError take no arguments, so the code they report
        /// depends on which host calls ran before them.
        /// </summary>
        Program.MInt GetLastTradeError();

        /// <summary>
        /// This returns text without taking a code, while GetLastExecuteErrorDesc at 481 needs an
        /// error_code passed in.
        /// </summary>
        Program.MString GetLastTradeErrorMessage();

        Program.MInt GetLastExecuteError();

        /// <summary>
        /// The Is… queries from here to IsVisualMode_NotSupported all take no arguments and return
        /// MBool.
        /// </summary>
        Program.MBool IsConnected();

        Program.MBool IsDemo();

        Program.MBool IsAllowingDLL();

        Program.MBool IsAlgoTradeEnabled();

        Program.MBool IsAllowingLibraries();

        Program.MBool IsOptimizingMode();

        Program.MBool IsStopped();

        Program.MBool IsTestingMode();

        Program.MBool IsAllowingTrade();

        Program.MBool IsTradeContextBusy();

        Program.MBool IsVisualMode_NotSupported();

        /// <summary>
        /// The reason is an MInt code, with no description member paired with it here.
        /// </summary>
        Program.MInt GetUninitReason();

        /// <summary>
        /// Because of params, SetChartText() with no arguments passes an empty array, and a single
        /// Object[] argument is passed as the array itself rather than wrapped.
        /// </summary>
        void SetChartText(params Object[] args);

        /// <summary>
        /// type is an MInt that selects which quote value comes back for product.
        /// </summary>
        Program.MDouble GetCurrentQuote(Program.MString product, Program.MInt type);

        #endregion Client Terminal

        #region Constants

        // Do not support.

        #endregion Constants

        #region Conversion Functions

        Program.MString ConvertCharToStr(Program.MInt char_code);

        /// <summary>
        /// The one-argument ConvertDoubleToStr overload leaves the digit count to the implementer,
        /// while this one fixes it per call.
        /// </summary>
        Program.MString ConvertDoubleToStr(Program.MDouble value, Program.MInt digits);

        Program.MString ConvertDoubleToStr(Program.MDouble value);

        /// <summary>
        /// The rounded result stays an MDouble, so the value may still not print with exactly the
        /// requested digits until it goes through ConvertDoubleToStr.
        /// </summary>
        Program.MDouble RoundDouble(Program.MDouble value, Program.MInt digits);

        /// <summary>
        /// ConvertStrToDouble and ConvertStrToInt have no success flag or out parameter, so
        /// unparsable text can only show up as a returned value or an exception.
        /// </summary>
        Program.MDouble ConvertStrToDouble(Program.MString value);

        Program.MInt ConvertStrToInt(Program.MString value);

        /// <summary>
        /// C# copies optional defaults into each call site at compile time. ConvertIntToStr(n)
        /// compiles as ConvertIntToStr(n, 0, ' '), and ConvertIntToStr(n, 5, '0') passes 5 and '0'.
        /// Calls made through this interface use these defaults even if an implementing class
        /// declares different ones.
        /// </summary>
        Program.MString ConvertIntToStr(Program.MInt number, int minStrLength = 0, Char fillSymbol = ' ');

        Program.MDateTime ConvertStrToTime(Program.MString value);

        /// <summary>
        /// Omitting mode passes null, so the format then depends only on the implementer.
        /// </summary>
        Program.MString ConvertTimeToStr(Program.MDateTime value, Program.MInt? mode = null);

        #endregion Conversion Functions

        #region Custom Indicator Function

        /// <summary>
        /// Here the hide flag is typed MBool, as in HideTestStudy at 644.
        /// </summary>
        void HideTestIndicators(Program.MBool hide);

        /// <summary>
        /// count is how many buffers are asked for, and the MBool result reports whether that
        /// worked.
        /// </summary>
        Program.MBool AddAdditionalBuffer(Program.MInt count);

        /// <summary>
        /// The result is jagged, so each inner MDouble[] can have its own length. Callers should
        /// check every inner array's Length rather than assuming one shared size.
        /// </summary>
        Program.MDouble[][] GetStudyBuffer();

        /// <summary>
        /// The result is an MInt index, with no parameters to choose a buffer.
        /// </summary>
        Program.MInt GetStudyRecalcIndex();
     
        void SetStudyDecimal(Program.MInt digits);

        void SetStudyShortName(Program.MString name);

        /// <summary>
        /// SetIndexArrow, like the other SetIndex members, takes index as its first MInt, so it
        /// names a buffer slot rather than a bar.
        /// </summary>
        void SetIndexArrow(Program.MInt index, Program.MInt code);

        /// <summary>
        /// out means the caller passes a variable without an initial value and gets back the
        /// implementer's array. Later element writes go into that same array, and the MBool result
        /// reports success separately.
        /// </summary>
        Program.MBool SetIndexBuffer(Program.MInt index, out Program.MDouble[] array);

        void SetIndexDrawBegin(Program.MInt index, Program.MInt begin);

        void SetIndexEmptyValue(Program.MInt index, Program.MDouble value);

        void SetIndexLabel(Program.MInt index, Program.MString text);

        void SetIndexShift(Program.MInt index, Program.MInt shift);

        /// <summary>
        /// type, style and width are all MInt, so swapping them still compiles. Only clr differs in
        /// type.
        /// </summary>
        void SetIndexStyle(Program.MInt index, Program.MInt type, Program.MInt style, Program.MInt width, Program.MColor clr);

        /// <summary>
        /// SetLevelStyle sets draw style, width and colour, while SetLevelValue below picks a level
        /// by its MInt number.
        /// </summary>
        void SetLevelStyle(Program.MInt draw_style, Program.MInt line_width, Program.MColor clr);

        void SetLevelValue(Program.MInt level, Program.MDouble value);

        /// <summary>
        /// The SetStudy overloads return plain bool, not MBool like the chart graphic setters at
        /// 375. Each one has a form without, and a form with, a prop_modifier placed between
        /// prop_id and the value.
        /// </summary>
        bool SetStudyDouble(Program.MInt prop_id, Program.MDouble prop_value);

        bool SetStudyDouble(Program.MInt prop_id, Program.MInt prop_modifier, Program.MDouble prop_value);

        /// <summary>
        /// With MInt prop_id and MInt prop_value, a call with three MInt arguments binds to the
        /// modifier form at 221.
        /// </summary>
        bool SetStudyInteger(Program.MInt prop_id, Program.MInt prop_value);

        bool SetStudyInteger(Program.MInt prop_id, Program.MInt prop_modifier, Program.MInt prop_value);

        bool SetStudyString(Program.MInt prop_id, Program.MString prop_value);

        bool SetStudyString(Program.MInt prop_id, Program.MInt prop_modifier, Program.MString prop_value);

        #endregion Custom Indicator Function

        #region Environmemt

        /// <summary>
        /// GetServerTimeNow and GetLocalTimeNow both return MDateTime with no time-zone parameter,
        /// so any difference between them comes from the implementer.
        /// </summary>
        Program.MDateTime GetServerTimeNow();

        Program.MDateTime GetLocalTimeNow();

        // Control Functions
        void PromptAlert(params Object[] args);

        /// <summary>
        /// text and caption are nullable but have no defaults, so callers pass null explicitly, and
        /// flags is required. The MInt result is the only channel for the user's response.
        /// </summary>
        Program.MInt PromptMessage(Program.MString? text, Program.MString? caption, Program.MInt flags);

        /// <summary>
        /// The count is an MInt, so elapsed time from two reads is a plain subtraction of two MInt
        /// values.
        /// </summary>
        Program.MInt GetEnvironmentTickCount();

        /// <summary>
        /// PlaySound returns void, so a caller has no way to learn whether the file played.
        /// </summary>
        void PlaySound(Program.MString filename);

        /// <summary>
        /// Print takes params Object[], like SetChartText at 149.
        /// </summary>
        void Print(params Object[] args);

        /// <summary>
        /// ftp_path is nullable and required, and success comes back as MBool.
        /// </summary>
        Program.MBool SendFTP(Program.MString filename, Program.MString? ftp_path);

        /// <summary>
        /// SendMail returns void, unlike SendFTP, so no success value comes back.
        /// </summary>
        void SendMail(Program.MString subject, Program.MString some_text);

        /// <summary>
        /// Without its error flag, Obsolete only raises a compiler warning with this message at
        /// each call site. The call still compiles and runs.
        /// </summary>
        [Obsolete("Program prints message to system text log file. Files are named as [Paths to local files, located in the terminal_dir/MQL/Logs directory].")]
        Program.MBool SendNotification_NotSupport(Program.MString message);

        #endregion Environmemt

        #region File Functions

        // Reading
        Program.MInt FileOpen(Program.MString filename, Program.MInt mode, Char delimiter);

        /// <summary>
        /// Again only a warning is raised, so calls to FileOpenHistory_NotSupport still compile.
        /// </summary>
        [Obsolete("Function is used for opening a history file from the latest symbols.")]
        Program.MInt FileOpenHistory_NotSupport(Program.MString filename, Program.MInt mode, Char delimiter);

        /// <summary>
        /// Handle-based members take the MInt handle returned by FileOpen, or by the history
        /// variant above, both of which take a file name. FileDelete at 298 is the only later
        /// member that takes a name instead.
        /// </summary>
        Program.MInt FileSize(Program.MInt handle);

        Program.MInt FileCurrentPosition(Program.MInt handle);

        /// <summary>
        /// The MBool result reports whether the seek worked. The position can then be read back
        /// with FileCurrentPosition.
        /// </summary>
        Program.MBool FileSeek(Program.MInt handle, Program.MInt offset, Program.MInt origin);

        /// <summary>
        /// The array is passed by value, so reading can only fill elements that already exist. A
        /// caller wanting more room resizes first, for example through ArrayResize.
        /// </summary>
        Program.MInt FileReadToArray(Program.MInt handle, Array array, Program.MInt start, Program.MInt count);

        /// <summary>
        /// size is an explicit MInt, so the same method can be asked to read different widths.
        /// </summary>
        Program.MDouble FileReadDouble(Program.MInt handle, Program.MInt size);

        Program.MInt FileReadInt(Program.MInt handle, Program.MInt size);

        /// <summary>
        /// FileCSVReadDouble has no size argument, unlike FileReadDouble, so how much text it reads
        /// is up to the implementer.
        /// </summary>
        Program.MDouble FileCSVReadDouble(Program.MInt handle);

        /// <summary>
        /// length is required, so a caller must know or choose how many characters to read.
        /// </summary>
        Program.MString FileReadString(Program.MInt handle, Program.MInt length);

        /// <summary>
        /// FileIsEndOfLine and FileIsEndOfFile give MBool checks that a read loop can test between
        /// reads on the same handle.
        /// </summary>
        Program.MBool FileIsEndOfLine(Program.MInt handle);

        Program.MBool FileIsEndOfFile(Program.MInt handle);

        //Writing
        Program.MInt FileWriteToCSV(Program.MInt handle, params Program.MString[] strings);

        /// <summary>
        /// FileWriteArray takes start and count like FileReadToArray and returns an MInt.
        /// </summary>
        Program.MInt FileWriteArray(Program.MInt handle, Array array, Program.MInt start, Program.MInt count);

        /// <summary>
        /// FileWriteDouble, FileWriteInt and FileWriteString each return an MInt and take a width
        /// or length as their last argument.
        /// </summary>
        Program.MInt FileWriteDouble(Program.MInt handle, Program.MDouble value, Program.MInt size);

        Program.MInt FileWriteInt(Program.MInt handle, Program.MInt value, Program.MInt size);

        Program.MInt FileWriteString(Program.MInt handle, Program.MString value, Program.MInt length);

        /// <summary>
        /// FileFlush and FileClose return void, so neither reports failure through a result.
        /// </summary>
        void FileFlush(Program.MInt handle);

        void FileClose(Program.MInt handle);

        void FileDelete(Program.MString filename);

        #endregion File Functions

        #region Global_variables

        /// <summary>
        /// Named global values are keyed by MString name, with MDouble as their value type.
        /// </summary>
        Program.MBool CheckGlobalVar(Program.MString name);

        Program.MBool RemoveGlobalVar(Program.MString name);

        Program.MDouble GetGlobalVar(Program.MString name);

        /// <summary>
        /// Together with GetGlobalVarsCount at 319, this lets a caller walk the stored names by
        /// MInt index.
        /// </summary>
        Program.MString GetGlobalVarName(Program.MInt index);

        // return the time value of the last accessing to a variable.
        Program.MDateTime SetGlobalVar(Program.MString name, Program.MDouble value);

        /// <summary>
        /// SetGlobalVarIf takes both the new value and check_value, and its MBool result tells the
        /// caller whether the store happened.
        /// </summary>
        Program.MBool SetGlobalVarIf(Program.MString name, Program.MDouble value, Program.MDouble check_value);

        /// <summary>
        /// prefix_name is nullable and must be passed, as null if unused. The MInt result is a
        /// count.
        /// </summary>
        Program.MInt RemoveAllGlobalVars(Program.MString? prefix_name);

        Program.MInt GetGlobalVarsCount();

        #endregion Global_variables

        #region Graph_Objects

        /// <summary>
        /// All 30 time/price pairs are required with no defaults, so this form takes 64 arguments.
        /// Even a two-point object must still supply the 28 remaining pairs.
        /// </summary>
        Program.MBool CreateChartGraphic(Program.MInt chartID, Program.MString name, Program.MInt type, Program.MInt window, Program.MDateTime time1, Program.MDouble price1, Program.MDateTime time2, Program.MDouble price2, Program.MDateTime time3, Program.MDouble price3, Program.MDateTime time4, Program.MDouble price4, Program.MDateTime time5, Program.MDouble price5, Program.MDateTime time6, Program.MDouble price6, Program.MDateTime time7, Program.MDouble price7, Program.MDateTime time8, Program.MDouble price8, Program.MDateTime time9, Program.MDouble price9, Program.MDateTime time10, Program.MDouble price10, Program.MDateTime time11, Program.MDouble price11, Program.MDateTime time12, Program.MDouble price12, Program.MDateTime time13, Program.MDouble price13, Program.MDateTime time14, Program.MDouble price14, Program.MDateTime time15, Program.MDouble price15, Program.MDateTime time16, Program.MDouble price16, Program.MDateTime time17, Program.MDouble price17, Program.MDateTime time18, Program.MDouble price18, Program.MDateTime time19, Program.MDouble price19, Program.MDateTime time20, Program.MDouble price20, Program.MDateTime time21, Program.MDouble price21, Program.MDateTime time22, Program.MDouble price22, Program.MDateTime time23, Program.MDouble price23, Program.MDateTime time24, Program.MDouble price24, Program.MDateTime time25, Program.MDouble price25, Program.MDateTime time26, Program.MDouble price26, Program.MDateTime time27, Program.MDouble price27, Program.MDateTime time28, Program.MDouble price28, Program.MDateTime time29, Program.MDouble price29, Program.MDateTime time30, Program.MDouble price30);

        /// <summary>
        /// The shorter overload drops chartID and keeps three pairs. Its first parameter is an
        /// MString rather than an MInt, so the two overloads never compete.
        /// </summary>
        Program.MBool CreateChartGraphic(Program.MString name, Program.MInt type, Program.MInt window, Program.MDateTime time1, Program.MDouble price1, Program.MDateTime time2, Program.MDouble price2, Program.MDateTime time3, Program.MDouble price3);

        /// <summary>
        /// RemoveChartGraphic, FindChartGraphic and MoveChartGraphic each have a chartID-first form
        /// and a name-only form.
        /// </summary>
        Program.MBool RemoveChartGraphic(Program.MInt chartID, Program.MString name);

        Program.MBool RemoveChartGraphic(Program.MString name);

        Program.MString GetChartGraphicDesc(Program.MString name); // Not include Paramters 

        Program.MInt FindChartGraphic(Program.MInt chartID, Program.MString name);

        Program.MInt FindChartGraphic(Program.MString name);

        /// <summary>
        /// GetChartGraphic pairs with SetChartGraphicAttr at 359, which takes the same name and
        /// index plus an MDouble value.
        /// </summary>
        Program.MDouble GetChartGraphic(Program.MString name, Program.MInt index);

        /// <summary>
        /// The Fibonacci description is read here and written at 361, both by name and index.
        /// </summary>
        Program.MString GetChartGraphicFiboDesc(Program.MString name, Program.MInt index);

        Program.MInt GetChartGraphicBarIndexByPrice(Program.MString name, Program.MDouble value);

        Program.MDouble GetChartGraphicPriceByBarIndex(Program.MString name, Program.MInt shift);

        /// <summary>
        /// point is an MInt that picks which anchor of the named object receives the new time and
        /// price.
        /// </summary>
        Program.MBool MoveChartGraphic(Program.MInt chartID, Program.MString name, Program.MInt point, Program.MDateTime time, Program.MDouble price);

        Program.MBool MoveChartGraphic(Program.MString name, Program.MInt point, Program.MDateTime time, Program.MDouble price);

        /// <summary>
        /// The name is found by MInt index, and GetChartGraphicCount gives a count to pair with it.
        /// </summary>
        Program.MString GetChartGraphicName(Program.MInt index);

        /// <summary>
        /// The RemoveAllChartGraphic overloads are chosen by argument count and type. Two MInts
        /// bind to (window, type), three MInts bind to (chartID, window, type), and an MString
        /// second argument selects the prefix form. Adding or dropping one argument therefore
        /// shifts every meaning.
        /// </summary>
        Program.MInt RemoveAllChartGraphic(Program.MInt chartID, Program.MInt window, Program.MInt type);

        Program.MInt RemoveAllChartGraphic(Program.MInt window, Program.MInt type);

        Program.MInt RemoveAllChartGraphic(Program.MInt chartID, Program.MString prefix, Program.MInt window, Program.MInt type);

        Program.MBool SetChartGraphicAttr(Program.MString name, Program.MInt index, Program.MDouble value);

        Program.MBool SetChartGraphicFiboDesc(Program.MString name, Program.MInt index, Program.MString text);

        /// <summary>
        /// Text, size, font and colour are all set in one call.
        /// </summary>
        Program.MBool SetChartGraphicText(Program.MString name, Program.MString text, Program.MInt fontSize, Program.MString font, Program.MColor textColor);

        /// <summary>
        /// The one-argument overload at 367 takes only type, with no chartID or subWindow.
        /// </summary>
        Program.MInt GetChartGraphicCount(Program.MInt chartID, Program.MInt subWindow, Program.MInt type);

        Program.MInt GetChartGraphicCount(Program.MInt type);

        Program.MInt GetChartGraphicType(Program.MString name);

        /// <summary>
        /// GetChartGraphicTimeByValue and GetChartGraphicValueByTime are inverse lookups on the
        /// same object and lineID.
        /// </summary>
        Program.MDateTime GetChartGraphicTimeByValue(Program.MInt chartID, Program.MString name, Program.MDouble value, Program.MInt lineID);

        Program.MDouble GetChartGraphicValueByTime(Program.MInt chartID, Program.MString name, Program.MDateTime time, Program.MInt lineID);

        /// <summary>
        /// The setters here return MBool, unlike the SetStudy setters, which return plain bool.
        /// </summary>
        Program.MBool SetChartGraphicDouble(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MDouble propValue);

        Program.MBool SetChartGraphicDouble(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MInt propModifier, Program.MDouble propValue);

        Program.MBool SetChartGraphicInteger(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MInt propValue);

        Program.MBool SetChartGraphicInteger(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MInt propModifier, Program.MInt propValue);

        Program.MBool SetChartGraphicString(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MString propValue);

        Program.MBool SetChartGraphicString(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MInt propModifier, Program.MString propValue);

        /// <summary>
        /// Each GetChartGraphic getter comes in two shapes: one returns the value directly, and one
        /// returns MBool and writes through ref. ref needs the variable to be assigned before the
        /// call, for example Program.MDouble v = …; then ref v.
        /// </summary>
        Program.MDouble GetChartGraphicDouble(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MInt propModifier);

        Program.MBool GetChartGraphicDouble(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MInt propModifier, ref Program.MDouble doubleVar);

        Program.MInt GetChartGraphicInteger(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MInt propModifier);

        Program.MBool GetChartGraphicInteger(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MInt propModifier, ref Program.MInt longVar);

        Program.MString GetChartGraphicString(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MInt propModifier);

        Program.MBool GetChartGraphicString(Program.MInt chartID, Program.MString name, Program.MInt propID, Program.MInt propModifier, ref Program.MString stringVar);

        Program.MBool SetChartGraphicTextFont(Program.MString name, Program.MInt size, Program.MInt flags, Program.MInt orientation);

        /// <summary>
        /// data is ref MInt[], so the implementer may fill the caller's array or assign a new one
        /// to the caller's variable.
        /// </summary>
        Program.MBool OutputText(Program.MString text, Program.MInt x, Program.MInt y, Program.MInt anchor, ref Program.MInt[] data, Program.MInt width, Program.MInt height, Program.MInt color, Program.MInt colorFormat);

        /// <summary>
        /// width and height come back through ref, so both variables must hold values before the
        /// call. The MBool result reports success.
        /// </summary>
        Program.MBool GetChartGraphicTextSize(Program.MString text, ref Program.MInt width, ref Program.MInt height);

        #endregion Graph_Objects

        #region History_Data_Access

        /// <summary>
        /// Each Copy… member has three overloads, picked by the third and fourth argument types:
        /// (MInt start_pos, MInt count), (MDateTime start_time, MInt count) and (MDateTime
        /// start_time, MDateTime stop_time). The out array is always assigned on return.
        /// </summary>
        Program.MInt CopyOpen(Program.MString symbol_name, Program.MInt period, Program.MInt start_pos, Program.MInt count, out Program.MDouble[] open_array);

        /// <summary>
        /// Only start_time's type distinguishes this overload from the one above.
        /// </summary>
        Program.MInt CopyOpen(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MInt count, out Program.MDouble[] open_array);

        Program.MInt CopyOpen(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MDateTime stop_time, out Program.MDouble[] open_array);

        /// <summary>
        /// CopyHigh, CopyLow, CopyClose, CopyTime and CopyRates repeat the same three overloads,
        /// with only the element type of the out array differing.
        /// </summary>
        Program.MInt CopyHigh(Program.MString symbol_name, Program.MInt period, Program.MInt start_pos, Program.MInt count, out Program.MDouble[] high_array);

        Program.MInt CopyHigh(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MInt count, out Program.MDouble[] high_array);

        Program.MInt CopyHigh(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MDateTime stop_time, out Program.MDouble[] high_array);

        Program.MInt CopyLow(Program.MString symbol_name, Program.MInt period, Program.MInt start_pos, Program.MInt count, out Program.MDouble[] low_array);

        Program.MInt CopyLow(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MInt count, out Program.MDouble[] low_array);

        Program.MInt CopyLow(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MDateTime stop_time, out Program.MDouble[] low_array);

        Program.MInt CopyClose(Program.MString symbol_name, Program.MInt period, Program.MInt start_pos, Program.MInt count, out Program.MDouble[] close_array);

        Program.MInt CopyClose(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MInt count, out Program.MDouble[] close_array);

        Program.MInt CopyClose(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MDateTime stop_time, out Program.MDouble[] close_array);

        Program.MInt CopyTime(Program.MString symbol_name, Program.MInt period, Program.MInt start_pos, Program.MInt count, out Program.MDateTime[] time_array);

        Program.MInt CopyTime(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MInt count, out Program.MDateTime[] time_array);

        Program.MInt CopyTime(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MDateTime stop_time, out Program.MDateTime[] time_array);

        Program.MInt CopyRates(Program.MString symbol_name, Program.MInt period, Program.MInt start_pos, Program.MInt count, out Program.MRates[] rates_array);

        Program.MInt CopyRates(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MInt count, out Program.MRates[] rates_array);

        Program.MInt CopyRates(Program.MString symbol_name, Program.MInt period, Program.MDateTime start_time, Program.MDateTime stop_time, out Program.MRates[] rates_array);

        /// <summary>
        /// The two overloads differ by an optional start/end MDateTime range.
        /// </summary>
        Program.MInt GetChartDataBars(Program.MString product, Program.MInt period);

        Program.MInt GetChartDataBars(Program.MString product, Program.MInt period, Program.MDateTime start, Program.MDateTime end);

        /// <summary>
        /// exact is nullable with no default, so callers pass null when they leave it open.
        /// </summary>
        Program.MInt GetChartDataBarsShift(Program.MString product, Program.MInt period, Program.MDateTime time, Program.MBool? exact);

        /// <summary>
        /// The single-value GetChartData getters here take a product, a period and an MInt shift,
        /// and return one bar's value.
        /// </summary>
        Program.MDouble GetChartDataClose(Program.MString product, Program.MInt period, Program.MInt shift);

        Program.MDouble GetChartDataHigh(Program.MString product, Program.MInt period, Program.MInt shift);

        /// <summary>
        /// GetChartDataHighest and GetChartDataLowest return an MInt position, not a price, and
        /// take count before start, as the Array helpers do.
        /// </summary>
        Program.MInt GetChartDataHighest(Program.MString product, Program.MInt period, Program.MInt type, Program.MInt? count, Program.MInt? start);

        Program.MDouble GetChartDataLow(Program.MString product, Program.MInt period, Program.MInt shift);

        Program.MInt GetChartDataLowest(Program.MString product, Program.MInt period, Program.MInt type, Program.MInt? count, Program.MInt? start);

        Program.MDouble GetChartDataOpen(Program.MString product, Program.MInt period, Program.MInt shift);

        Program.MDateTime GetChartDataTime(Program.MString product, Program.MInt period, Program.MInt shift);

        Program.MDouble GetChartDataVolume(Program.MString product, Program.MInt period, Program.MInt shift);

        #endregion History_Data_Access 

        #region Market_Information

        Program.MString GetCompanyName();

        Program.MString GetLanvibexName();

        Program.MString GetLanvibexInstallationDirectory();

        /// <summary>
        /// The parameters are plain CLR types, not Program types. A decimal needs an m-suffixed
        /// literal or cast, because C# does not convert double to decimal implicitly: pass 1.5m,
        /// not 1.5.
        /// </summary>
        Program.MDouble ProductLeverage(string sQSDescription, Int32 nSide, decimal numSize);

        Program.MDouble ProductAutoSettleLevel(string sQSDescription);

        /// <summary>
        /// It takes an error_code, such as the MInt from GetLastExecuteError at 123.
        /// </summary>
        Program.MString GetLastExecuteErrorDesc(Program.MInt error_code);

        #endregion Market_Information

        #region MATH constants
        // no need to implement.
        #endregion MATH constants

        #region Obļect_Functions

        Program.MDouble GetStudyAC(Program.MString product, Program.MInt period, Program.MInt shift);

        /// <summary>
        /// It has no Obsolete attribute, so unlike GetStudyForce_NotSupport at 526, calls raise no
        /// warning.
        /// </summary>
        Program.MDouble GetStudyAD_NotSupport(Program.MString product, Program.MInt period, Program.MInt shift);

        /// <summary>
        /// Alligator and Gator at 531 have identical twelve-parameter lists, so a call can move
        /// between them unchanged.
        /// </summary>
        Program.MDouble GetStudyAlligator(Program.MString product, Program.MInt period, Program.MInt jaw_period, Program.MInt jaw_shift, Program.MInt teeth_period, Program.MInt teeth_shift, Program.MInt lips_period, Program.MInt lips_shift, Program.MInt ma_method, Program.MInt applied_price, Program.MInt mode, Program.MInt shift);

        /// <summary>
        /// In these study methods, period comes right after product and interval follows it. Both
        /// are MInt, so swapping them compiles silently.
        /// </summary>
        Program.MDouble GetStudyADX(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt mode, Program.MInt shift);

        Program.MDouble GetStudyATR(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt shift);

        Program.MDouble GetStudyAO(Program.MString product, Program.MInt period, Program.MInt shift);

        Program.MDouble GetStudyBearsPower(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt shift);

        /// <summary>
        /// deviation is MInt here but MDouble in the Envelopes methods at 521.
        /// </summary>
        Program.MDouble GetStudyBands(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt deviation, Program.MInt bands_shift, Program.MInt applied_price, Program.MInt mode, Program.MInt shift);
        
        // Passing the values of the indicator by array.
        Program.MDouble GetStudyBandsOnArray(Program.MDouble[] array, Program.MInt total, Program.MInt period, Program.MInt deviation, Program.MInt bands_shift, Program.MInt mode, Program.MInt shift);

        Program.MDouble GetStudyBullsPower(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt shift);

        Program.MDouble GetStudyCCI(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt shift);

        // Passing the values of the indicator by array.
        Program.MDouble GetStudyCCIOnArray(Program.MDouble[] array, Program.MInt total, Program.MInt period, Program.MInt shift);

        /// <summary>
        /// The trailing params Object[] args can carry any number of extra values after shift, with
        /// no compile-time type checks on them.
        /// </summary>
        Program.MDouble GetStudyCustom(Program.MString product, Program.MInt period, Program.MString name, Program.MInt mode, Program.MInt shift, params Object[] args);

        Program.MDouble GetStudyDeMarker(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt shift);

        Program.MDouble GetStudyEnvelopes(Program.MString product, Program.MInt period, Program.MInt ma_period, Program.MInt ma_method, Program.MInt ma_shift, Program.MInt applied_price, Program.MDouble deviation, Program.MInt mode, Program.MInt shift);
        
        // Passing the values of the indicator by array.
        Program.MDouble GetStudyEnvelopesOnArray(Program.MDouble[] array, Program.MInt total, Program.MInt ma_period, Program.MInt ma_method, Program.MInt ma_shift, Program.MDouble deviation, Program.MInt mode, Program.MInt shift);

        /// <summary>
        /// The Obsolete attribute only warns, so calls still compile and run.
        /// </summary>
        [Obsolete("Program is not support")]
        Program.MDouble GetStudyForce_NotSupport(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt ma_method, Program.MInt applied_price, Program.MInt shift);

        Program.MDouble GetStudyFractals(Program.MString product, Program.MInt period,  Program.MInt mode, Program.MInt shift);

        Program.MDouble GetStudyGator(Program.MString product, Program.MInt period, Program.MInt jaw_period, Program.MInt jaw_shift, Program.MInt teeth_period, Program.MInt teeth_shift, Program.MInt lips_period, Program.MInt lips_shift, Program.MInt ma_method, Program.MInt applied_price, Program.MInt mode, Program.MInt shift);

        Program.MDouble GetStudyIchimoku(Program.MString product, Program.MInt period, Program.MInt tenkan_sen, Program.MInt kijun_sen, Program.MInt senkou_span_b, Program.MInt mode, Program.MInt shift);

        Program.MDouble GetStudyBWMFI_NotSupport(Program.MString product, Program.MInt period, Program.MInt shift);

        Program.MDouble GetStudyMomentum(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt shift);

        // Passing the values of the indicator by array.
        Program.MDouble GetStudyMomentumOnArray(Program.MDouble[] array, Program.MInt total, Program.MInt period, Program.MInt shift);

        [Obsolete("Program is not support")]
        Program.MDouble GetStudyMFI_NotSupport(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt shift);

        /// <summary>
        /// ma_shift comes before ma_method, the same order as in GetStudyMAOnArray.
        /// </summary>
        Program.MDouble GetStudyMA(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt ma_shift, Program.MInt ma_method, Program.MInt applied_price, Program.MInt shift);

        // Passing the values of the indicator by array.
        Program.MDouble GetStudyMAOnArray(Program.MDouble[] array, Program.MInt total, Program.MInt period, Program.MInt ma_shift, Program.MInt ma_method, Program.MInt shift);

        /// <summary>
        /// GetStudyOsMA has no mode argument, while GetStudyMACD at 552 adds mode before shift.
        /// </summary>
        Program.MDouble GetStudyOsMA(Program.MString product, Program.MInt period, Program.MInt fast_ema_period, Program.MInt slow_ema_period, Program.MInt signal_period, Program.MInt applied_price, Program.MInt shift);

        Program.MDouble GetStudyMACD(Program.MString product, Program.MInt period, Program.MInt fast_ema_period, Program.MInt slow_ema_period, Program.MInt signal_period, Program.MInt applied_price, Program.MInt mode, Program.MInt shift);

        Program.MDouble GetStudyOBV(Program.MString product, Program.MInt period, Program.MInt applied_price, Program.MInt shift);

        /// <summary>
        /// step and maximum are MDouble, unlike the MInt intervals of the other studies.
        /// </summary>
        Program.MDouble GetStudySAR(Program.MString product, Program.MInt period, Program.MDouble step, Program.MDouble maximum, Program.MInt shift);

        Program.MDouble GetStudyRSI(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt shift);

        // Passing the values of the indicator by array.
        Program.MDouble GetStudyRSIOnArray(Program.MDouble[] array, Program.MInt total, Program.MInt period, Program.MInt shift);

        Program.MDouble GetStudyRVI(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt mode, Program.MInt shift);

        Program.MDouble GetStudyStdDev(Program.MString product, Program.MInt period, Program.MInt ma_period, Program.MInt ma_shift, Program.MInt ma_method, Program.MInt applied_price, Program.MInt shift);

        // Passing the values of the indicator by array.
        Program.MDouble GetStudyStdDevOnArray(Program.MDouble[] array, Program.MInt total, Program.MInt ma_period, Program.MInt ma_shift, Program.MInt ma_method, Program.MInt shift);

        /// <summary>
        /// Of its nine parameters, all but product are MInt, so positional order is the only guard.
        /// </summary>
        Program.MDouble GetStudyStochastic(Program.MString product, Program.MInt period, Program.MInt kperiod, Program.MInt dperiod, Program.MInt showing, Program.MInt method, Program.MInt price_field, Program.MInt mode, Program.MInt shift);

        Program.MDouble GetStudyWPR(Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt shift);

        #endregion Obļect_Functions

        #region Order_Management

        Program.MInt GetOutstandingOrderCount();

        Program.MInt GetHistoricalOrderCount();

        /// <summary>
        /// pool is nullable with no default, so callers pass null explicitly.
        /// </summary>
        Program.MBool SelectOrder(Program.MInt index, Program.MInt select, Program.MInt? pool);

        /// <summary>
        /// The order getters from here to GetOrderRemark take no order argument. The order they
        /// describe must therefore come from state the implementer keeps, and SelectOrder is the
        /// member here that takes an index and a pool to choose one.
        /// </summary>
        Program.MInt GetOrderTicket();

        Program.MInt GetOrderID();

        Program.MInt GetOrderType();

        Program.MString GetOrderProductDesc();

        Program.MDouble GetOrderLotSize();

        Program.MDouble GetOpenOrderPrice();

        Program.MDateTime GetOpenOrderTime();

        Program.MDouble GetOrderCommission();

        /// <summary>
        /// The Obsolete attribute here only produces a warning.
        /// </summary>
        [Obsolete("Only Forex,Stock,Option is supported.")]
        Program.MDouble OrderSwap_NotSupport();

        Program.MDateTime GetOrderExpiry();

        Program.MDouble GetOrderStopLoss();

        Program.MDouble GetOrderTakeProfit();

        Program.MDouble GetOrderPL();

        Program.MDouble GetOrderClosePrice();

        Program.MDateTime GetOrderCloseTime();

        Program.MString GetOrderRemark();

        /// <summary>
        /// PrintOrderDetailsDesc takes no arguments, so it too depends on the implementer's current
        /// order.
        /// </summary>
        void PrintOrderDetailsDesc();

        /// <summary>
        /// comment, magic, expiration and arrowcolor are nullable but have no defaults, so each
        /// must be passed, possibly as null. The 13-parameter overload adds the required limitprice
        /// and stopprice.
        /// </summary>
        Program.MInt SubmitOpenOrder(Program.MString product, Program.MInt cmd, Program.MDouble volume, Program.MDouble price, Program.MInt slippage, Program.MDouble stoploss, Program.MDouble takeprofit, Program.MString? comment, Program.MInt? magic, Program.MDateTime? expiration, Program.MColor? arrowcolor);

        Program.MInt SubmitOpenOrder(Program.MString product, Program.MInt cmd, Program.MDouble volume, Program.MDouble price, Program.MInt slippage, Program.MDouble stoploss, Program.MDouble takeprofit, Program.MString? comment, Program.MInt? magic, Program.MDateTime? expiration, Program.MColor? arrowcolor,Program.MDouble limitprice, Program.MDouble stopprice);

        /// <summary>
        /// expiration is required here but nullable in the longer form, which also adds limitprice,
        /// stopprice and cmd.
        /// </summary>
        Program.MBool SubmitChangeOrder(Program.MInt ticket, Program.MDouble price, Program.MDouble stoploss, Program.MDouble takeprofit, Program.MDateTime expiration, Program.MColor? arrowcolor);

        Program.MBool SubmitChangeOrder(Program.MInt ticket, Program.MDouble price, Program.MDouble stoploss, Program.MDouble takeprofit, Program.MDateTime? expiration, Program.MColor? arrowcolor,Program.MDouble limitprice, Program.MDouble stopprice, Program.MInt cmd);

        /// <summary>
        /// The second SubmitCloseOrder overload adds a nullable comment.
        /// </summary>
        Program.MBool SubmitCloseOrder(Program.MInt ticket, Program.MDouble lots, Program.MDouble price, Program.MInt slippage, Program.MColor? arrowcolor);

        Program.MBool SubmitCloseOrder(Program.MInt ticket, Program.MDouble lots, Program.MDouble price, Program.MInt slippage, Program.MColor? arrowcolor, Program.MString? comment);

        [Obsolete("Only Forex,Stock,Option is supported.")]
        Program.MBool OrderCloseBy_NotSupport(Program.MInt ticket, Program.MInt opposite, Program.MColor? arrowcolor);

        /// <summary>
        /// SubmitCancelOrder takes only the ticket and a nullable arrowcolor.
        /// </summary>
        Program.MBool SubmitCancelOrder(Program.MInt ticket, Program.MColor? arrowcolor);

        /// <summary>
        /// OptionOrderSend returns an MInt. OptionOrderClose returns an MInt too, whereas
        /// SubmitCloseOrder returns an MBool.
        /// </summary>
        Program.MInt OptionOrderSend(Program.MString product, Program.MInt optionType, Program.MInt cmd, Program.MDouble volume, Program.MDouble strike, Program.MInt tenor);

        Program.MInt OptionOrderClose(Program.MInt ticket, Program.MDouble volume);

        #endregion Order_Management

        #region Strategy_Indicator_Info

        void HideTestStudy(Program.MBool hide);

        Program.MInt GetPeriod();

        Program.MBool ReloadCachedQuote();

        Program.MString GetProductDesc();

        Program.MInt GetExecutorBarsCount();

        Program.MString GetExecutorAlgoName();

        /// <summary>
        /// GetExecutorByStudy takes a study name and returns an MInt.
        /// </summary>
        Program.MInt GetExecutorByStudy(Program.MString name);

        Program.MInt GetExecutorFirstVisibleBar();

        Program.MInt GetExecutorHandle(Program.MString product, Program.MInt period);

        Program.MBool IsExecutorVisible(Program.MInt index);

        [Obsolete("Only Forex,Stock,Option is supported.")]
        Program.MInt WindowOnDropped_NotSupport();

        /// <summary>
        /// GetExecutorMaxPrice and GetExecutorMinPrice take a nullable index that must still be
        /// passed.
        /// </summary>
        Program.MDouble GetExecutorMaxPrice(Program.MInt? index);

        Program.MDouble GetExecutorMinPrice(Program.MInt? index);

        [Obsolete("Only Forex,Stock,Option is supported.")]
        Program.MDouble WindowPriceOnDropped_NotSupport();

        void RefreshExecutor();

        /// <summary>
        /// start_bar, chart_scale and chart_mode are nullable but required, so callers pass null
        /// for the ones they leave open.
        /// </summary>
        Program.MBool SnapshotExecutor(Program.MString filename, Program.MInt size_x, Program.MInt size_y, Program.MInt? start_bar, Program.MInt? chart_scale, Program.MInt? chart_mode);

        [Obsolete("Only Forex,Stock,Option is supported.")]
        Program.MDateTime  WindowTimeOnDropped_NotSupport();

        Program.MInt GetExecutorStudyCount();

        [Obsolete("Only Forex,Stock,Option is supported.")]
        Program.MInt WindowXOnDropped_NotSupport();

        [Obsolete("Only Forex,Stock,Option is supported.")]
        Program.MInt WindowYOnDropped_NotSupport();

        #endregion Strategy_Indicator_Info

        #region timer

        /// <summary>
        /// The duration is an Int64 with no unit stated in the type.
        /// </summary>
        Int64 GetTimerDuration();

        /// <summary>
        /// One call both turns the timer on or off through isSubscribe and sets its duration.
        /// </summary>
        void SetTimer(Boolean isSubscribe, Int64 duration);

        #endregion timer
    }
}
