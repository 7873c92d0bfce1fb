using System;

namespace AlgoTrade
{
    public abstract partial class Program
    {
        /// <summary>
        /// Returns the call's success flag and passes `longVar` by ref, so any value written by
        /// `function` reaches the caller's variable.
        /// </summary>
        public MBool GetChartGraphicInteger(MInt chartID,MString name,MInt propID,MInt propModifier,ref MInt longVar)
        {
             return function.GetChartGraphicInteger(chartID,name,propID,propModifier,ref longVar);
        }

        /// <summary>
        /// Returns the string directly, unlike the ref overload below that returns a flag and
        /// writes the text into `stringVar`.
        /// </summary>
        public MString GetChartGraphicString(MInt chartID,MString name,MInt propID,MInt? propModifier=default(MInt?))
        {
            // An omitted modifier becomes 0 so that `.Value` below cannot throw on a null
            // nullable.
            propModifier=propModifier??0;
             return function.GetChartGraphicString(chartID,name,propID,propModifier.Value);
        }

        public MBool GetChartGraphicString(MInt chartID,MString name,MInt propID,MInt propModifier,ref MString stringVar)
        {
             return function.GetChartGraphicString(chartID,name,propID,propModifier,ref stringVar);
        }

        /// <summary>
        /// An omitted `flags` or `orientation` becomes 0 before forwarding, so a call with only
        /// name and size sends (name, size, 0, 0).
        /// </summary>
        public MBool SetChartGraphicTextFont(MString name,MInt size,MInt? flags=default(MInt?),MInt? orientation=default(MInt?))
        {
            flags=flags??0;
            orientation=orientation??0;
             return function.SetChartGraphicTextFont(name,size,flags.Value,orientation.Value);
        }

        /// <summary>
        /// `data` is passed by ref, so if `function` assigns a new array, the caller's variable
        /// points at it afterwards.
        /// </summary>
        public MBool OutputText(MString text,MInt x,MInt y,MInt anchor,ref MInt[] data,MInt width,MInt height,MInt color,MInt colorFormat)
        {
             return function.OutputText(text,x,y,anchor,ref data,width,height,color,colorFormat);
        }

        /// <summary>
        /// Both `width` and `height` are by-ref outputs; the returned flag is all the caller gets
        /// to judge whether they were set.
        /// </summary>
        public MBool GetChartGraphicTextSize(MString text,ref MInt width,ref MInt height)
        {
             return function.GetChartGraphicTextSize(text,ref width,ref height);
        }

        /// <summary>
        /// Position-and-count form: both numbers go through I, so they normally stay at or below
        /// 31536000 and are forwarded unchanged by the helper.
        /// </summary>
        public MInt CopyOpen(string symbol_name,int period,int start_pos,int count,out MDouble[] open_array)
        {
            return CopyOpenInternal(S(symbol_name),I(period),I(start_pos),I(count),out open_array);
        }
        /// <summary>
        /// Start-time form: T turns the DateTime into the value the helper tests, and a value above
        /// 31536000 is then passed through Shift while the count is kept as is.
        /// </summary>
        public MInt CopyOpen(string symbol_name,int period,DateTime start_time,int count,out MDouble[] open_array)
        {
            return CopyOpenInternal(S(symbol_name),I(period),T(start_time),I(count),out open_array);
        }
        /// <summary>
        /// Time-range form: when both converted times exceed 31536000, the helper sends both
        /// through Shift.
        /// </summary>
        public MInt CopyOpen(string symbol_name,int period,DateTime start_time,DateTime stop_time,out MDouble[] open_array)
        {
            return CopyOpenInternal(S(symbol_name),I(period),T(start_time),T(stop_time),out open_array);
        }
        /// <summary>
        /// Shared by the three CopyOpen overloads. It picks one of three forwarding shapes from the
        /// sizes of `param1` and `param2`.
        /// </summary>
        MInt CopyOpenInternal(MString symbol_name,MInt period,MInt param1,MInt param2,out MDouble[] out_array)
        {
            // Start above the threshold and second value below it: for example (start 1700000000,
            // count 50) sends Shift(1700000000) and 50.
            if(param1>31536000&&param2<31536000)
                return function.CopyOpen(symbol_name,period,Shift(param1),param2,out out_array);
            // Both above the threshold: both ends go through Shift.
            if(param1>31536000&&param2>31536000)
                return function.CopyOpen(symbol_name,period,Shift(param1),Shift(param2),out out_array);
            // Every other case is forwarded raw. That includes a `param1` at or below 31536000,
            // and also a `param2` exactly equal to 31536000, which matches neither test above.
            return function.CopyOpen(symbol_name,period,param1,param2,out out_array);
        }
        public MInt CopyHigh(string symbol_name,int period,int start_pos,int count,out MDouble[] out_array)
        {
            return CopyHighInternal((string)S(symbol_name),(int)I(period),(int)I(start_pos),(int)I(count),out out_array);
        }
        public MInt CopyHigh(string symbol_name,int period,DateTime start_time,int count,out MDouble[] out_array)
        {
            return CopyHighInternal((string)S(symbol_name),(int)I(period),(int)T(start_time),(int)I(count),out out_array);
        }
        public MInt CopyHigh(string symbol_name,int period,DateTime start_time,DateTime stop_time,out MDouble[] out_array)
        {
            return CopyHighInternal((string)S(symbol_name),(int)I(period),(int)T(start_time),(int)T(stop_time),out out_array);
        }
        MInt CopyHighInternal(string symbol_name,int period,int param1,int param2,out MDouble[] out_array)
        {
            if(param1>31536000&&param2<31536000)
                return function.CopyHigh(S(symbol_name),I(period),Shift(param1),I(param2),out out_array);
            if(param1>31536000&&param2>31536000)
                return function.CopyHigh(S(symbol_name),I(period),Shift(param1),Shift(param2),out out_array);
            return function.CopyHigh(S(symbol_name),I(period),I(param1),I(param2),out out_array);
        }
        public MInt CopyLow(string symbol_name,int period,int start_pos,int count,out MDouble[] low_array)
        {
            return CopyLowInternal((string)S(symbol_name),(int)I(period),(int)I(start_pos),(int)I(count),out low_array);
        }
        public MInt CopyLow(string symbol_name,int period,DateTime start_time,int count,out MDouble[] low_array)
        {
            return CopyLowInternal((string)S(symbol_name),(int)I(period),(int)T(start_time),(int)I(count),out low_array);
        }
        public MInt CopyLow(string symbol_name,int period,DateTime start_time,DateTime stop_time,out MDouble[] low_array)
        {
            return CopyLowInternal((string)S(symbol_name),(int)I(period),(int)T(start_time),(int)T(stop_time),out low_array);
        }
        /// <summary>
        /// Same branching as the other Copy*Internal helpers, filling `low_array` through the out
        /// parameter.
        /// </summary>
        MInt CopyLowInternal(string symbol_name,int period,int param1,int param2,out MDouble[] low_array)
        {
            if(param1>31536000&&param2<31536000)
                return function.CopyLow(S(symbol_name),I(period),Shift(param1),I(param2),out low_array);
            if(param1>31536000&&param2>31536000)
                return function.CopyLow(S(symbol_name),I(period),Shift(param1),Shift(param2),out low_array);
            return function.CopyLow(S(symbol_name),I(period),I(param1),I(param2),out low_array);
        }
        public MInt CopyClose(string symbol_name,int period,int start_pos,int count,out MDouble[] close_array)
        {
            return CopyCloseInternal((string)S(symbol_name),(int)I(period),(int)I(start_pos),(int)I(count),out close_array);
        }
        public MInt CopyClose(string symbol_name,int period,DateTime start_time,int count,out MDouble[] close_array)
        {
            return CopyCloseInternal((string)S(symbol_name),(int)I(period),(int)T(start_time),(int)I(count),out close_array);
        }
        public MInt CopyClose(string symbol_name,int period,DateTime start_time,DateTime stop_time,out MDouble[] close_array)
        {
            return CopyCloseInternal((string)S(symbol_name),(int)I(period),(int)T(start_time),(int)T(stop_time),out close_array);
        }
        MInt CopyCloseInternal(string symbol_name,int period,int param1,int param2,out MDouble[] out_array)
        {
            if(param1>31536000&&param2<31536000)
                return function.CopyClose(S(symbol_name),I(period),Shift(param1),I(param2),out out_array);
            if(param1>31536000&&param2>31536000)
                return function.CopyClose(S(symbol_name),I(period),Shift(param1),Shift(param2),out out_array);
            return function.CopyClose(S(symbol_name),I(period),I(param1),I(param2),out out_array);
        }
        /// <summary>
        /// The time overloads follow the same pattern but produce an MDateTime array.
        /// </summary>
        public MInt CopyTime(string symbol_name,int period,int start_pos,int count,out MDateTime[] time_array)
        {
            return CopyTimeInternal((string)S(symbol_name),(int)I(period),(int)I(start_pos),(int)I(count),out time_array);
        }
        public MInt CopyTime(string symbol_name,int period,DateTime start_time,int count,out MDateTime[] time_array)
        {
            return CopyTimeInternal((string)S(symbol_name),(int)I(period),(int)T(start_time),(int)I(count),out time_array);
        }
        public MInt CopyTime(string symbol_name,int period,DateTime start_time,DateTime stop_time,out MDateTime[] time_array)
        {
            return CopyTimeInternal((string)S(symbol_name),(int)I(period),(int)T(start_time),(int)T(stop_time),out time_array);
        }
        /// <summary>
        /// Identical threshold branching to the price helpers. A start above 31536000 paired with a
        /// second value equal to it falls through to the raw call.
        /// </summary>
        MInt CopyTimeInternal(string symbol_name,int period,int param1,int param2,out MDateTime[] out_array)
        {
            if(param1>31536000&&param2<31536000)
                return function.CopyTime(S(symbol_name),I(period),Shift(param1),I(param2),out out_array);
            if(param1>31536000&&param2>31536000)
                return function.CopyTime(S(symbol_name),I(period),Shift(param1),Shift(param2),out out_array);
            return function.CopyTime(S(symbol_name),I(period),I(param1),I(param2),out out_array);
        }

        /// <summary>
        /// The rates overloads return whole MRates records through the same three entry forms.
        /// </summary>
        public MInt CopyRates(string symbol_name,int period,int start_pos,int count,out MRates[] rates_array)
        {
            return CopyRatesInternal((string)S(symbol_name),(int)I(period),(int)I(start_pos),(int)I(count),out rates_array);
        }
        public MInt CopyRates(string symbol_name,int period,DateTime start_time,int count,out MRates[] rates_array)
        {
            return CopyRatesInternal((string)S(symbol_name),(int)I(period),(int)T(start_time),(int)I(count),out rates_array);
        }
        public MInt CopyRates(string symbol_name,int period,DateTime start_time,DateTime stop_time,out MRates[] rates_array)
        {
            return CopyRatesInternal((string)S(symbol_name),(int)I(period),(int)T(start_time),(int)T(stop_time),out rates_array);
        }
        /// <summary>
        /// Same three-way threshold choice as the other Copy*Internal helpers, with MRates
        /// elements.
        /// </summary>
        MInt CopyRatesInternal(string symbol_name,int period,int param1,int param2,out MRates[] out_array)
        {
            if(param1>31536000&&param2<31536000)
                return function.CopyRates(S(symbol_name),I(period),Shift(param1),I(param2),out out_array);
            if(param1>31536000&&param2>31536000)
                return function.CopyRates(S(symbol_name),I(period),Shift(param1),Shift(param2),out out_array);
            return function.CopyRates(S(symbol_name),I(period),I(param1),I(param2),out out_array);
        }
        #region Chart
        /// <summary>
        /// A null product name falls back to `SelectedProductDesc`, so callers can pass null to
        /// mean the currently selected product.
        /// </summary>
        public MInt GetChartDataBars(string product,int period)
        {
            if (product==null)
                product=(string)SelectedProductDesc;
            return function.GetChartDataBars(S(product),I(period));
        }
        /// <summary>
        /// Virtual, so a derived Program can replace this range count. Unlike the string overloads,
        /// it compares against `S(null)` rather than testing for null directly.
        /// </summary>
        public virtual MInt GetChartDataBars(MString product,MInt period,MDateTime start,MDateTime end)
        {
            if (product==S(null))
                product=SelectedProductDesc;
            return function.GetChartDataBars(product,period,start,end);
        }
        public MInt GetChartDataBarsShift(string product,int period,DateTime time,bool? exact=default(Boolean?))
        {
            exact=exact??false;
            if (product==null)
                product=(string)SelectedProductDesc;
            return function.GetChartDataBarsShift((MString)product,(MInt)period,(MDateTime)time,(MBool)exact.Value);
        }
        /// <summary>
        /// Close, High and Low by shift share the same null-product fallback and forward the
        /// converted product, period and shift unchanged.
        /// </summary>
        public MDouble GetChartDataClose(string product,int period,int shift)
        {
            if (product==null)
                product=(string)SelectedProductDesc;
            return function.GetChartDataClose(S(product),I(period),I(shift));
        }
        public MDouble GetChartDataHigh(string product,int period,int shift)
        {
            if (product==null)
                product=(string)SelectedProductDesc;
            return function.GetChartDataHigh(S(product),I(period),I(shift));
        }
        /// <summary>
        /// An omitted `count` or `start` becomes 0 before the product fallback. For example,
        /// GetChartDataHighest(null, p, t) forwards (SelectedProductDesc, p, t, 0, 0).
        /// </summary>
        public MInt GetChartDataHighest(string product,int period,int type,int? count=default(Int32?),int? start=default(Int32?))
        {
            count=count??0;
            start=start??0;
            if (product==null)
                product=(string)SelectedProductDesc;
            return function.GetChartDataHighest((MString)product,(MInt)period,(MInt)type,(MInt)count.Value,(MInt)start.Value);
        }
        public MDouble GetChartDataLow(string product,int period,int shift)
        {
            if (product==null)
                product=(string)SelectedProductDesc;
            return function.GetChartDataLow(S(product),I(period),I(shift));
        }
        /// <summary>
        /// Mirrors GetChartDataHighest: missing `count` or `start` default to 0, and a null product
        /// is replaced before the call.
        /// </summary>
        public MInt GetChartDataLowest(string product,int period,int type,int? count=default(Int32?),int? start=default(Int32?))
        {
            count=count??0;
            start=start??0;
            if (product==null)
                product=(string)SelectedProductDesc;
            return function.GetChartDataLowest((MString)product,(MInt)period,(MInt)type,(MInt)count.Value,(MInt)start.Value);
        }
        #endregion
    }
}
