/*
 * Passes script calls that read and change graphic objects on a chart to the Chart member of this
 * partial class, converting the wrapped Program.M* values to plain .NET values on the way in and
 * back on the way out. Each chart method converts property ids, flags, anchors and colors through
 * AlgoTradeHelper, calls Chart, then treats the answer as success or failure and records it in the
 * shared _LastError field: 0 after success, 3 after failure. Every path overwrites whatever the
 * previous call left, so a script must read _LastError straight after the call it cares about.
 * Value getters signal failure by a marker value that is still returned to the script, while
 * setters and ref-style getters return a bool.
 */
namespace AlgoTrade.BaseFunction
{
    using System;
    using System.Runtime.CompilerServices;

    using Interface;
    using Helper;

    public abstract partial class AlgoTradeBaseFunction : IAlgoTradeFunction
    {
        /// <summary>
        /// Maps the chart's drawing-tool type for the named object into the script's numbering
        /// through AlgoTradeHelper. Any mapped value of zero or below counts as failure, so a type
        /// that maps to 0 also sets error 3. The raw value is returned on both paths, so the script
        /// gets the same number either way and has to tell the cases apart by _LastError.
        /// NoInlining, used on each member here, stops the JIT from folding the method body into
        /// its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual Program.MInt GetChartGraphicType(Program.MString name) 
        {
            int lResult;

            lResult = AlgoTradeHelper.IFXChartDrawingToolToMQLType(Chart.GetChartGraphicType(name));

            if (lResult <= 0) 
            {
                _LastError = 3;
                return new Program.MInt(lResult);
            }
            _LastError = 0;
            return new Program.MInt(lResult);
        }

        /// <summary>
        /// Asks the chart for the time at which line lineID of the named object reaches the given
        /// price value. DateTime.MinValue is the chart's no-answer marker. It reaches the script
        /// unchanged, so a script must test _LastError or compare against the minimum date instead
        /// of using the returned time directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MDateTime GetChartGraphicTimeByValue(
                                Program.MInt chartID, 
                                Program.MString name, 
                                Program.MDouble value, 
                                Program.MInt lineID) 
        {
            System.DateTime datetime;

            datetime =
                    Chart.GetChartGraphicTimeByValue(
                                    name, 
                                    (double) value, 
                                    (int) lineID);

            if (datetime == System.DateTime.MinValue) 
            {
                _LastError = 3;
                return new Program.MDateTime(System.DateTime.MinValue);
            }
            _LastError = 0;
            return new Program.MDateTime(datetime);
        }

        /// <summary>
        /// Does the reverse of the method above: it gets the price of line lineID of the named
        /// object at the given time, taking the time from time.csDatetime.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MDouble GetChartGraphicValueByTime(
                                Program.MInt chartID, 
                                Program.MString name, 
                                Program.MDateTime time, 
                                Program.MInt lineID) 
        {
            double lResult;

            lResult =
                    Chart.GetChartGraphicValueByTime(
                                    name, 
                                    time.csDatetime,
                                    (int) lineID);

            // NaN marks failure, and a NaN never compares equal to anything, including itself, so
            // only double.IsNaN can detect it. The NaN itself is still handed back to the script.
            if (double.IsNaN(lResult)) 
            {
                _LastError = 3;
                return new Program.MDouble(lResult);
            }
            _LastError = 0;
            return new Program.MDouble(lResult);
        }

        /// <summary>
        /// Writes one double property of the named object, using the overload without a modifier.
        /// The chart's bool is returned as is, and a false answer also sets error 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool SetChartGraphicDouble(
                                Program.MInt chartID, 
                                Program.MString name, 
                                Program.MInt propID, 
                                Program.MDouble propValue) 
        {
            bool lResult = false;

            // The property id the script passes in is mapped through AlgoTradeHelper before it
            // reaches the chart. Ids of one kind are not interchangeable with the double, integer or string
            // property ids.
            lResult = Chart.SetChartGraphicDouble(name, AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyDouble((int) propID), (double) propValue);

            if (lResult) 
            {
                _LastError = 0;
                return new Program.MBool(lResult);
            }
            _LastError = 3;
            return new Program.MBool(lResult);
        }

        /// <summary>
        /// Does the same as the overload above, but also passes propModifier as an int to the chart
        /// overload that takes a modifier. The mapped property id and the value are converted
        /// exactly as in the shorter form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool SetChartGraphicDouble(
                                Program.MInt chartID, 
                                Program.MString name, 
                                Program.MInt propID, 
                                Program.MInt propModifier, 
                                Program.MDouble propValue) 
        {
            bool lResult = false;

            lResult =
                    Chart.SetChartGraphicDouble(
                                    name, 
                                    AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyDouble((int) propID),
                                    (int) propModifier, 
                                    (double) propValue);

            if (lResult) 
            {
                _LastError = 0;
                return new Program.MBool(true);
            }
            _LastError = 3;
            return new Program.MBool(false);
        }

        /// <summary>
        /// Integer counterpart of the double setter. The id goes through the integer mapping table,
        /// and the value is passed as a plain int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool SetChartGraphicInteger(
                                Program.MInt chartID, 
                                Program.MString name, 
                                Program.MInt propID, 
                                Program.MInt propValue) 
        {
            bool lResult = false;

            lResult = Chart.SetChartGraphicInteger(name, AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyInteger((int) propID), (int) propValue);

            if (lResult) 
            {
                _LastError = 0;
                return new Program.MBool(lResult);
            }
            _LastError = 3;
            return new Program.MBool(lResult);
        }

        /// <summary>
        /// Integer setter with a modifier. propModifier and propValue are both narrowed to int
        /// before the chart call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool SetChartGraphicInteger(
                                Program.MInt chartID, 
                                Program.MString name, 
                                Program.MInt propID, 
                                Program.MInt propModifier, 
                                Program.MInt propValue)
        {
            bool lResult = false;

            lResult =
                    Chart.SetChartGraphicInteger(
                                name, 
                                AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyInteger((int) propID),
                                (int) propModifier, 
                                (int) propValue);

            if (lResult) 
            {
                _LastError = 0;
                return new Program.MBool(lResult);
            }
            _LastError = 3;
            return new Program.MBool(lResult);
        }

        /// <summary>
        /// String setter. propValue is handed to the chart as the MString the script passed,
        /// without an explicit conversion, and only the id is mapped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool SetChartGraphicString(
                                Program.MInt chartID, 
                                Program.MString name, 
                                Program.MInt propID, 
                                Program.MString propValue) 
        {
            bool lResult = false;

            lResult = 
                    Chart.SetChartGraphicString(
                                    name, 
                                    AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyString((int) propID), 
                                    propValue);

            if (lResult) 
            {
                _LastError = 0;
                return new Program.MBool(lResult);
            }
            _LastError = 3;
            return new Program.MBool(false);
        }

        /// <summary>
        /// String setter with a modifier. It follows the same success and failure rule as the other
        /// setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool SetChartGraphicString(
                                Program.MInt chartID, 
                                Program.MString name, 
                                Program.MInt propID, 
                                Program.MInt propModifier, 
                                Program.MString propValue) 
        {
            bool lResult = false;

            lResult =
                    Chart.SetChartGraphicString(
                                name, 
                                AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyString((int) propID),
                                (int) propModifier, 
                                propValue);

            if (lResult) 
            {
                _LastError = 0;
                return new Program.MBool(lResult);
            }
            _LastError = 3;
            return new Program.MBool(lResult);
        }

        /// <summary>
        /// Returns the double property directly. NaN from the chart marks failure and is also
        /// exactly what the script receives, so the returned value alone cannot be trusted without
        /// checking _LastError.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MDouble GetChartGraphicDouble(
                                Program.MInt chartID, 
                                Program.MString name, 
                                Program.MInt propID, 
                                Program.MInt propModifier)
        {
            double lResult;

            lResult = Chart.GetChartGraphicDouble(name, AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyDouble((int) propID), (int) propModifier);

            if (double.IsNaN(lResult)) 
            {
                _LastError = 3;
                return new Program.MDouble(lResult);
            }
            _LastError = 0;
            return new Program.MDouble(lResult);
        }

        /// <summary>
        /// In this ref variant the chart writes straight into doubleVar.csDouble, so the script's
        /// variable is updated in place. The return value only says whether the read succeeded.
        /// After a failure the variable holds whatever the chart left in that field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool GetChartGraphicDouble(
                                    Program.MInt chartID,
                                    Program.MString name,
                                    Program.MInt propID,
                                    Program.MInt propModifier,
                                    ref Program.MDouble doubleVar)
        {
            bool lResult = false;

            lResult = Chart.GetChartGraphicDouble(name, AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyDouble((int) propID), (int) propModifier, ref doubleVar.csDouble);

            if (lResult)
            {
                _LastError = 0;
            }
            else
            {
                _LastError = 3;
            }

            return new Program.MBool(lResult);
        }

        /// <summary>
        /// Reads an integer property as a long and hands it to the script as an int. A result of -1
        /// is taken as failure, so a property whose real value is -1 looks the same as a failed
        /// read and also sets error 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MInt GetChartGraphicInteger(
                                Program.MInt chartID, 
                                Program.MString name, 
                                Program.MInt propID, 
                                Program.MInt propModifier) 
        {
            long lResult;

            lResult = Chart.GetChartGraphicInteger(name, AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyInteger((int) propID), (int) propModifier);

            if (lResult == -1) 
            {
                _LastError = 3;
                // The cast to int keeps only the low 32 bits in C#'s default unchecked context;
                // for example, 4294967301 (2^32 + 5) arrives in the script as 5.
                return new Program.MInt((int) lResult);
            }
            _LastError = 0;
            return new Program.MInt((int) lResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool GetChartGraphicInteger(
                                    Program.MInt chartID,
                                    Program.MString name,
                                    Program.MInt propID,
                                    Program.MInt propModifier,
                                    ref Program.MInt longVar)
        {
            // The long local is needed because the chart's ref parameter is a long, while the
            // script's variable is an MInt.
            long lResult = 0;
            bool lResultCheck = false;

            // The caller's current value seeds lResult, so the chart receives it as the starting
            // value of its ref argument.
            lResult = (int) longVar;
            lResultCheck = Chart.GetChartGraphicInteger(name, AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyInteger((int) propID), (int) propModifier, ref lResult);
            // longVar is replaced with a new MInt on success and on failure alike. After a failed
            // read the script therefore sees whatever lResult held when the chart returned.
            longVar = new Program.MInt((int) lResult);

            if (lResultCheck)
            {
                _LastError = 0;
            }
            else 
            {
                _LastError = 3;
            }

            return new Program.MBool(lResultCheck);
        }

        /// <summary>
        /// Both null and an empty string count as failure. An object whose text property really is
        /// empty therefore still reports error 3. The string, null included, is wrapped and
        /// returned on either path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MString GetChartGraphicString(
                                Program.MInt chartID, 
                                Program.MString name, 
                                Program.MInt propID, 
                                Program.MInt propModifier) 
        {
            string lResult;

            lResult = Chart.GetChartGraphicString(name, AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyString((int) propID), (int) propModifier);

            if ((lResult == null) || (lResult.Length <= 0)) 
            {
                _LastError = 3;
                return new Program.MString(lResult);
            }
            _LastError = 0;
            return new Program.MString(lResult);
        }

        /// <summary>
        /// In this ref variant the chart writes into stringVar.csString in place. Only the returned
        /// bool, mirrored in _LastError, tells the script whether the read succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool GetChartGraphicString(
                                    Program.MInt chartID,
                                    Program.MString name,
                                    Program.MInt propID,
                                    Program.MInt propModifier,
                                    ref Program.MString stringVar)
        {
            bool lResult = false;

            lResult = Chart.GetChartGraphicString(name, AlgoTradeHelper.MQLPropIDToIFXChartObjectPropertyString((int) propID), (int) propModifier, ref stringVar.csString);

            if (lResult)
            {
                _LastError = 0;
            }
            else
            {
                _LastError = 3;
            }

            return new Program.MBool(lResult);
        }

        /// <summary>
        /// Sets the font used for graphic text. The name is checked before the chart is touched,
        /// and both checks rely on MString's == operator. A name equal to an MString wrapping null,
        /// or equal to the empty string, is refused with error 3 and false, and Chart is never
        /// called for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool SetChartGraphicTextFont(
                                Program.MString name, 
                                Program.MInt size, 
                                Program.MInt flags, 
                                Program.MInt orientation) 
        {
            bool lResult;

            if (name == new Program.MString((string) null)) 
            {
                _LastError = 3;
                return new Program.MBool(false);
            }

            if (name == "") 
            {
                _LastError = 3;
                return new Program.MBool(false);
            }
            // The script's flag bits and the anchor and color codes further down are converted
            // through AlgoTradeHelper, because the chart expects its own types instead of raw
            // ints.
            lResult = Chart.SetChartGraphicTextFont(name, (int) size, AlgoTradeHelper.MQLFlagToIFXChartFontStyle((int) flags), (int) orientation);

            // The chart's answer is returned unchanged, and _LastError is set from it on both
            // branches.
            if (lResult) 
            {
                _LastError = 0;
            }
            else 
            {
                _LastError = 3;
            }
            return new Program.MBool(lResult);
        }

        /// <summary>
        /// Draws text into a pixel array that the script supplies. The coordinates, width, height
        /// and colorFormat are narrowed to plain ints. The anchor is mapped to the chart's anchor
        /// type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool OutputText(
                                Program.MString text, 
                                Program.MInt x, 
                                Program.MInt y, 
                                Program.MInt anchor, 
                                ref Program.MInt[] data, 
                                Program.MInt width, 
                                Program.MInt height, 
                                Program.MInt color, 
                                Program.MInt colorFormat) 
        {
            // The chart works on int[] rather than MInt[], so each element of data is copied into
            // a buffer of the same length. An empty data array produces an empty buffer, and the
            // loop does not run at all.
            int[] buffer = new int[data.Length];
            int i;
            bool lResult;

            for (i = 0; i < data.Length; i++) 
            {
                buffer[i] = (int) data[i];
            }
            // color is cast to Program.MColor and its csColor field supplies the color value that
            // the chart takes. The trailing 0 is passed as written.
            lResult =
                    Chart.OutputText(
                                    text, 
                                    (int) x, 
                                    (int) y, 
                                    AlgoTradeHelper.MQLAnchorToIFXChartAnchorPoint((int) anchor), 
                                    ref buffer, 
                                    (int) width,
                                    (int) height, 
                                    ((Program.MColor) color).csColor, 
                                    (int) colorFormat, 
                                    0);

            if (lResult) 
            {
                _LastError = 0;
            }
            else 
            {
                _LastError = 3;
            }

            return new Program.MBool(lResult);
        }

        /// <summary>
        /// Asks the chart for the size of the given text. The chart writes the results straight
        /// into width.csInt and height.csInt, so the script's variables change in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Program.MBool GetChartGraphicTextSize(
                                Program.MString text, 
                                ref Program.MInt width, 
                                ref Program.MInt height) 
        {
            bool rResult;

            // The assignment inside the condition keeps the chart's bool, so it can be tested here
            // and then returned to the script below.
            if (!(rResult = Chart.GetChartGraphicTextSize(text, ref width.csInt, ref height.csInt))) 
            {
                _LastError = 3;
            }
            else 
            {
                _LastError = 0;
            }
            return new Program.MBool(rResult);
        }

        /// <summary>
        /// True only when AlgoTradeMode equals
        /// AlgoTradeWrapper.AlgoTradeProgramType.RUN_WITH_PRICE. The mode is read on every access,
        /// and unlike the chart methods this property never touches _LastError.
        /// </summary>
        protected bool IsRunWithPrice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return AlgoTradeMode == AlgoTrade.AlgoTradeWrapper.AlgoTradeProgramType.RUN_WITH_PRICE; }
        }
    }
}
