/*
 * Exposes chart-graphic operations (create, find, move, query, set properties, remove) as public
 * instance methods of Program. Each method only forwards to the object in this.function, either by
 * calling it directly or by passing it as the first argument to a matching Call* helper. Optional
 * parameters are nullable and default to null; each null is replaced with a fixed fallback such as
 * DateTime.MinValue, double.NaN, -1, 0 or MColor.origin, then unwrapped with .Value, so the callee
 * always gets a full argument list. No fields are declared or changed here, and every method
 * returns the callee's result unchanged. Each method carries NoInlining, which keeps the JIT from
 * inlining it, so it remains a separate frame on the call stack.
 */
#region Directives
using System;
using System.Collections.Generic;
using System.Security;
using Microsoft.Win32;
#endregion
namespace AlgoTrade
{
    public abstract partial class Program
    {
        /// <summary>
        /// Forwards a graphic-creation request for chartID with up to 30 time/price anchor points,
        /// of which only the first pair is required. Each omitted time becomes DateTime.MinValue
        /// and each omitted price becomes double.NaN, independently, so passing time3 but not
        /// price3 sends price3 as NaN. For example, a call with only the first two pairs forwards
        /// those four values followed by 28 MinValue/NaN pairs, 60 point values in all. Once
        /// forwarded, an explicitly passed MinValue or NaN cannot be told apart from an omitted
        /// one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool CreateChartGraphic( MInt chartID, MString name, MInt type, MInt window, MDateTime time1, MDouble price1, MDateTime? time2 = default( MDateTime? ), MDouble? price2 = default( MDouble? ), MDateTime? time3 = default( MDateTime? ), MDouble? price3 = default( MDouble? ), MDateTime? time4 = default( MDateTime? ), MDouble? price4 = default( MDouble? ), MDateTime? time5 = default( MDateTime? ), MDouble? price5 = default( MDouble? ), MDateTime? time6 = default( MDateTime? ), MDouble? price6 = default( MDouble? ), MDateTime? time7 = default( MDateTime? ), MDouble? price7 = default( MDouble? ), MDateTime? time8 = default( MDateTime? ), MDouble? price8 = default( MDouble? ), MDateTime? time9 = default( MDateTime? ), MDouble? price9 = default( MDouble? ), MDateTime? time10 = default( MDateTime? ), MDouble? price10 = default( MDouble? ), MDateTime? time11 = default( MDateTime? ), MDouble? price11 = default( MDouble? ), MDateTime? time12 = default( MDateTime? ), MDouble? price12 = default( MDouble? ), MDateTime? time13 = default( MDateTime? ), MDouble? price13 = default( MDouble? ), MDateTime? time14 = default( MDateTime? ), MDouble? price14 = default( MDouble? ), MDateTime? time15 = default( MDateTime? ), MDouble? price15 = default( MDouble? ), MDateTime? time16 = default( MDateTime? ), MDouble? price16 = default( MDouble? ), MDateTime? time17 = default( MDateTime? ), MDouble? price17 = default( MDouble? ), MDateTime? time18 = default( MDateTime? ), MDouble? price18 = default( MDouble? ), MDateTime? time19 = default( MDateTime? ), MDouble? price19 = default( MDouble? ), MDateTime? time20 = default( MDateTime? ), MDouble? price20 = default( MDouble? ), MDateTime? time21 = default( MDateTime? ), MDouble? price21 = default( MDouble? ), MDateTime? time22 = default( MDateTime? ), MDouble? price22 = default( MDouble? ), MDateTime? time23 = default( MDateTime? ), MDouble? price23 = default( MDouble? ), MDateTime? time24 = default( MDateTime? ), MDouble? price24 = default( MDouble? ), MDateTime? time25 = default( MDateTime? ), MDouble? price25 = default( MDouble? ), MDateTime? time26 = default( MDateTime? ), MDouble? price26 = default( MDouble? ), MDateTime? time27 = default( MDateTime? ), MDouble? price27 = default( MDouble? ), MDateTime? time28 = default( MDateTime? ), MDouble? price28 = default( MDouble? ), MDateTime? time29 = default( MDateTime? ), MDouble? price29 = default( MDouble? ), MDateTime? time30 = default( MDateTime? ), MDouble? price30 = default( MDouble? ) )
        {
            { MDateTime? _tmp = time2; time2 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price2; price2 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time3; time3 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price3; price3 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time4; time4 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price4; price4 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time5; time5 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price5; price5 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time6; time6 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price6; price6 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time7; time7 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price7; price7 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time8; time8 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price8; price8 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time9; time9 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price9; price9 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time10; time10 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price10; price10 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time11; time11 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price11; price11 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time12; time12 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price12; price12 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time13; time13 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price13; price13 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time14; time14 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price14; price14 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time15; time15 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price15; price15 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time16; time16 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price16; price16 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time17; time17 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price17; price17 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time18; time18 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price18; price18 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time19; time19 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price19; price19 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time20; time20 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price20; price20 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time21; time21 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price21; price21 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time22; time22 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price22; price22 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time23; time23 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price23; price23 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time24; time24 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price24; price24 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time25; time25 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price25; price25 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time26; time26 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price26; price26 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time27; time27 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price27; price27 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time28; time28 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price28; price28 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time29; time29 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price29; price29 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time30; time30 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price30; price30 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            // Every nullable point must be normalized above before this line, because reading
            // .Value on a still-null argument would throw InvalidOperationException. Adding a new
            // optional pair therefore needs a matching normalization block.
            return this.function.CreateChartGraphic( chartID, name, type, window, time1, price1, time2.Value, price2.Value, time3.Value, price3.Value, time4.Value, price4.Value, time5.Value, price5.Value, time6.Value, price6.Value, time7.Value, price7.Value, time8.Value, price8.Value, time9.Value, price9.Value, time10.Value, price10.Value, time11.Value, price11.Value, time12.Value, price12.Value, time13.Value, price13.Value, time14.Value, price14.Value, time15.Value, price15.Value, time16.Value, price16.Value, time17.Value, price17.Value, time18.Value, price18.Value, time19.Value, price19.Value, time20.Value, price20.Value, time21.Value, price21.Value, time22.Value, price22.Value, time23.Value, price23.Value, time24.Value, price24.Value, time25.Value, price25.Value, time26.Value, price26.Value, time27.Value, price27.Value, time28.Value, price28.Value, time29.Value, price29.Value, time30.Value, price30.Value );
        }
        
        /// <summary>
        /// Overload without chartID that accepts at most three anchor points. Points 2 and 3 get
        /// the same DateTime.MinValue and double.NaN fallbacks as in the 30-point form, and the
        /// request goes to an overload of function.CreateChartGraphic that also takes no chart id.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool CreateChartGraphic( MString name, MInt type, MInt window, MDateTime time1, MDouble price1, MDateTime? time2 = default( MDateTime? ), MDouble? price2 = default( MDouble? ), MDateTime? time3 = default( MDateTime? ), MDouble? price3 = default( MDouble? ) )
        {
            { MDateTime? _tmp = time2; time2 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price2; price2 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            { MDateTime? _tmp = time3; time3 = new MDateTime?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDateTime )DateTime.MinValue ); }
            { MDouble? _tmp = price3; price3 = new MDouble?( _tmp != null ? _tmp.GetValueOrDefault() : ( MDouble )double.NaN ); }
            // name, type, window and the first point pass through untouched; only the two optional
            // points were rewritten, so .Value here cannot meet a null.
            return this.function.CreateChartGraphic( name, type, window, time1, price1, time2.Value, price2.Value, time3.Value, price3.Value );
        }
        
        /// <summary>
        /// Forwards removal of the named graphic on chartID to CallRemoveChartGraphic, together
        /// with this.function, and returns its MBool as is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool RemoveChartGraphic( MInt chartID, MString name ) { return CallRemoveChartGraphic( this.function, chartID, name ); }
        
        /// <summary>
        /// Same forwarding without a chart id; the helper receives only this.function and name, so
        /// which chart is used is decided there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool RemoveChartGraphic( MString name ) { return CallRemoveChartGraphic( this.function, name ); }
        
        /// <summary>
        /// Returns the description string that CallGetChartGraphicDesc yields for name; no check or
        /// fallback is applied here, so whatever the helper returns for an unknown name reaches the
        /// caller unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MString GetChartGraphicDesc( MString name ) { return CallGetChartGraphicDesc( this.function, name ); }
        
        /// <summary>
        /// Forwards the lookup of name on chartID and returns the helper's MInt; what that number
        /// is for a missing graphic is left to CallFindChartGraphic.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MInt FindChartGraphic( MInt chartID, MString name ) { return CallFindChartGraphic( this.function, chartID, name ); }
        
        /// <summary>
        /// Chart-id-free variant of the lookup; the two forms are told apart by overload resolution
        /// on argument count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MInt FindChartGraphic( MString name ) { return CallFindChartGraphic( this.function, name ); }
        
        /// <summary>
        /// Reads one numeric attribute of the named graphic selected by index; index is passed
        /// through without a range check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MDouble GetChartGraphic( MString name, MInt index ) { return CallGetChartGraphic( this.function, name, index ); }
        
        /// <summary>
        /// Reads the text held at position index of the named graphic; index is forwarded
        /// unchecked.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MString GetChartGraphicFiboDesc( MString name, MInt index ) { return CallGetChartGraphicFiboDesc( this.function, name, index ); }
        
        /// <summary>
        /// Maps a price value to a bar index along the named graphic through
        /// CallGetChartGraphicBarIndexByPrice and returns it as MInt.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MInt GetChartGraphicBarIndexByPrice( MString name, MDouble value ) { return CallGetChartGraphicBarIndexByPrice( this.function, name, value ); }
        
        /// <summary>
        /// Works in the opposite direction to the previous method: takes a bar shift and returns
        /// the price as MDouble from CallGetChartGraphicPriceByBarIndex.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MDouble GetChartGraphicPriceByBarIndex( MString name, MInt shift ) { return CallGetChartGraphicPriceByBarIndex( this.function, name, shift ); }
        
        /// <summary>
        /// Forwards a move of anchor number point of the named graphic on chartID to the given time
        /// and price; point is unchecked here, so its valid range is whatever the helper accepts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool MoveChartGraphic( MInt chartID, MString name, MInt point, MDateTime time, MDouble price ) { return CallMoveChartGraphic( this.function, chartID, name, point, time, price ); }
        
        /// <summary>
        /// Same move without chartID; time and price are both required, unlike in the creation
        /// overloads, so there is no fallback step.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool MoveChartGraphic( MString name, MInt point, MDateTime time, MDouble price ) { return CallMoveChartGraphic( this.function, name, point, time, price ); }
        
        /// <summary>
        /// Returns the name at position index as reported by CallGetChartGraphicName; no bounds
        /// check happens here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MString GetChartGraphicName( MInt index ) { return CallGetChartGraphicName( this.function, index ); }
        
        /// <summary>
        /// Forwards a bulk removal on chartID filtered by window and type, sending -1 for either
        /// one when omitted. A plain MInt argument binds to chartID by identity conversion, which
        /// C# prefers over the conversion to MInt?. So RemoveAllChartGraphic(a, b) with two MInt
        /// values picks this overload with chartID = a and window = b, not the window/type overload
        /// below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MInt RemoveAllChartGraphic( MInt chartID, MInt? window = default( MInt? ), MInt? type = default( MInt? ) )
        {
            { MInt? _tmp = window; window = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )( -1 ) ); }
            { MInt? _tmp = type; type = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )( -1 ) ); }
            // Both optional values were replaced with -1 when null, so .Value cannot throw;
            // explicit arguments, including an explicit -1, pass through as given.
            return this.function.RemoveAllChartGraphic( chartID, window.Value, type.Value );
        }
        
        /// <summary>
        /// Chart-id-free bulk removal, reached when the arguments are MInt? or omitted.
        /// RemoveAllChartGraphic() with no arguments can only bind here and sends window = -1 and
        /// type = -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MInt RemoveAllChartGraphic( MInt? window = default( MInt? ), MInt? type = default( MInt? ) )
        {
            { MInt? _tmp = window; window = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )( -1 ) ); }
            { MInt? _tmp = type; type = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )( -1 ) ); }
            // Only the two normalized filters are passed; no chart id reaches
            // function.RemoveAllChartGraphic on this path.
            return this.function.RemoveAllChartGraphic( window.Value, type.Value );
        }
        
        /// <summary>
        /// Bulk removal that also takes a name prefix besides window and type, with the same -1
        /// fallbacks for the two optional filters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MInt RemoveAllChartGraphic( MInt chartID, MString prefix, MInt? window = default( MInt? ), MInt? type = default( MInt? ) )
        {
            { MInt? _tmp = window; window = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )( -1 ) ); }
            { MInt? _tmp = type; type = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )( -1 ) ); }
            // The prefix goes through unchanged, so how it is matched is entirely up to
            // function.RemoveAllChartGraphic.
            return this.function.RemoveAllChartGraphic( chartID, prefix, window.Value, type.Value );
        }
        
        /// <summary>
        /// Writes value into slot index of the named graphic through CallSetChartGraphicAttr and
        /// returns its MBool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool SetChartGraphicAttr( MString name, MInt index, MDouble value ) { return CallSetChartGraphicAttr( this.function, name, index, value ); }
        
        /// <summary>
        /// Forwards the text for position index of the named graphic; text is passed as is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool SetChartGraphicFiboDesc( MString name, MInt index, MString text ) { return CallSetChartGraphicFiboDesc( this.function, name, index, text ); }
        
        /// <summary>
        /// Forwards text for the named graphic with optional styling. An omitted fontSize becomes
        /// 0, an omitted font becomes the MString obtained by converting 0, and an omitted
        /// textColor becomes MColor.origin; the callee decides how each fallback is treated.
        /// MString and MColor must be value types to be used in the nullable form here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool SetChartGraphicText( MString name, MString text, MInt? fontSize = default( MInt? ), MString? font = default( MString? ), MColor? textColor = default( MColor? ) )
        {
            { MInt? _tmp = fontSize; fontSize = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )0 ); }
            { MString? _tmp = font; font = new MString?( _tmp != null ? _tmp.GetValueOrDefault() : ( MString )0 ); }
            { MColor? _tmp = textColor; textColor = new MColor?( _tmp != null ? _tmp.GetValueOrDefault() : ( MColor )MColor.origin ); }
            // All three optional values were filled in above, so the callee always receives five
            // arguments and .Value cannot throw.
            return this.function.SetChartGraphicText( name, text, fontSize.Value, font.Value, textColor.Value );
        }
        
        /// <summary>
        /// Counts graphics on chartID filtered by subWindow and type, each sent as -1 when omitted;
        /// for example GetChartGraphicCount(id) forwards (id, -1, -1). A single MInt argument
        /// selects this overload as chartID rather than the type-only overload below, because
        /// identity conversion beats the MInt? conversion. To count by type alone, pass a named
        /// argument type: or an MInt? value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MInt GetChartGraphicCount( MInt chartID, MInt? subWindow = default( MInt? ), MInt? type = default( MInt? ) )
        {
            { MInt? _tmp = subWindow; subWindow = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )( -1 ) ); }
            { MInt? _tmp = type; type = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )( -1 ) ); }
            // subWindow and type were set to -1 when null, so both .Value reads succeed.
            return this.function.GetChartGraphicCount( chartID, subWindow.Value, type.Value );
        }
        
        /// <summary>
        /// Type-only count without a chart id; only type gets the -1 fallback, so
        /// GetChartGraphicCount() with no arguments forwards -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MInt GetChartGraphicCount( MInt? type = default( MInt? ) )
        {
            { MInt? _tmp = type; type = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )( -1 ) ); }
            // The normalized type is the only value passed on this path.
            return this.function.GetChartGraphicCount( type.Value );
        }
        
        /// <summary>
        /// Returns the type code of the named graphic as an MInt from CallGetChartGraphicType.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MInt GetChartGraphicType( MString name ) { return CallGetChartGraphicType( this.function, name ); }
        
        /// <summary>
        /// Forwards a request for the time at which the named graphic on chartID reaches value on
        /// line lineID. An omitted lineID is sent as 0, not -1 as in the count and removal methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MDateTime GetChartGraphicTimeByValue( MInt chartID, MString name, MDouble value, MInt? lineID = default( MInt? ) )
        {
            { MInt? _tmp = lineID; lineID = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )0 ); }
            // lineID was replaced with 0 when null, so .Value here never throws.
            return this.function.GetChartGraphicTimeByValue( chartID, name, value, lineID.Value );
        }
        
        /// <summary>
        /// Counterpart of GetChartGraphicTimeByValue: given a time, returns the value on line
        /// lineID, again sending 0 when lineID is omitted.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MDouble GetChartGraphicValueByTime( MInt chartID, MString name, MDateTime time, MInt? lineID = default( MInt? ) )
        {
            { MInt? _tmp = lineID; lineID = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )0 ); }
            // Only lineID needed normalizing; chartID, name and time are required and go through
            // untouched.
            return this.function.GetChartGraphicValueByTime( chartID, name, time, lineID.Value );
        }
        
        /// <summary>
        /// Forwards a double-valued property propID of the named graphic on chartID, without a
        /// modifier, to CallSetChartGraphicDouble.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool SetChartGraphicDouble( MInt chartID, MString name, MInt propID, MDouble propValue ) { return CallSetChartGraphicDouble( this.function, chartID, name, propID, propValue ); }
        
        /// <summary>
        /// Same setter with an extra propModifier between propID and propValue; a call with five
        /// arguments selects this overload.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool SetChartGraphicDouble( MInt chartID, MString name, MInt propID, MInt propModifier, MDouble propValue ) { return CallSetChartGraphicDouble( this.function, chartID, name, propID, propModifier, propValue ); }
        
        /// <summary>
        /// Integer-valued property setter without a modifier, forwarded to
        /// CallSetChartGraphicInteger.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool SetChartGraphicInteger( MInt chartID, MString name, MInt propID, MInt propValue ) { return CallSetChartGraphicInteger( this.function, chartID, name, propID, propValue ); }
        
        /// <summary>
        /// Integer setter with propModifier; both the modifier and the value are MInt, so only
        /// argument order tells them apart.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool SetChartGraphicInteger( MInt chartID, MString name, MInt propID, MInt propModifier, MInt propValue ) { return CallSetChartGraphicInteger( this.function, chartID, name, propID, propModifier, propValue ); }
        
        /// <summary>
        /// String-valued property setter without a modifier, forwarded to
        /// CallSetChartGraphicString.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool SetChartGraphicString( MInt chartID, MString name, MInt propID, MString propValue ) { return CallSetChartGraphicString( this.function, chartID, name, propID, propValue ); }
        
        /// <summary>
        /// String setter with propModifier placed before the string value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool SetChartGraphicString( MInt chartID, MString name, MInt propID, MInt propModifier, MString propValue ) { return CallSetChartGraphicString( this.function, chartID, name, propID, propModifier, propValue ); }
        
        /// <summary>
        /// Reads a double property, sending 0 when propModifier is omitted; for example
        /// GetChartGraphicDouble(id, name, prop) forwards (id, name, prop, 0) and returns the
        /// MDouble directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MDouble GetChartGraphicDouble( MInt chartID, MString name, MInt propID, MInt? propModifier = default( MInt? ) )
        {
            { MInt? _tmp = propModifier; propModifier = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )0 ); }
            // Unlike the ref overload below, this form has no separate success flag; the caller
            // gets only the MDouble the callee returns.
            return this.function.GetChartGraphicDouble( chartID, name, propID, propModifier.Value );
        }
        
        /// <summary>
        /// Overload that returns an MBool and hands doubleVar to the callee by ref so the property
        /// can be written into it; propModifier is required, and the call goes to this.function
        /// directly rather than through a Call* helper. Because the parameter is ref, the caller
        /// must pass a definitely assigned variable, and whether it changes is decided by the
        /// callee.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MBool GetChartGraphicDouble( MInt chartID, MString name, MInt propID, MInt propModifier, ref MDouble doubleVar ) { return this.function.GetChartGraphicDouble( chartID, name, propID, propModifier, ref doubleVar ); }
        
        /// <summary>
        /// Reads an integer property, sending 0 when propModifier is omitted, in the same way as
        /// the double reader.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MInt GetChartGraphicInteger( MInt chartID, MString name, MInt propID, MInt? propModifier = default( MInt? ) )
        {
            { MInt? _tmp = propModifier; propModifier = new MInt?( _tmp != null ? _tmp.GetValueOrDefault() : ( MInt )0 ); }
            // The normalized propModifier is unwrapped, and the callee's MInt is returned
            // unchanged.
            return this.function.GetChartGraphicInteger( chartID, name, propID, propModifier.Value );
        }
        
    }
}
