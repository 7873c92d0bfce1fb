/*
 * Creates graphic objects on the chart by converting the wrapper types (MString, MInt, MDateTime,
 * MDouble and their nullable forms) to plain .NET values and forwarding them to
 * this.Chart.CreateChartGraphic. The integer object type is translated on the way through
 * AlgoTradeHelper.MQLObjectTypeToIFXChartObjectType. A protected overload accepts one required
 * anchor point, twenty-nine optional time/price pairs, a color, a tooltip and an open-order flag.
 * A public overload takes exactly three anchor points. Both overloads store the outcome in
 * _LastError (0 on success, 3 on failure) and return the chart's boolean result as an MBool.
 */
using AlgoTrade.Helper;
using AlgoTrade.Interface;
using zalviVo;
using static AlgoTrade.Program;
using System;
using static zalviVo.FXChartEnumEx;
using System.Drawing;
namespace AlgoTrade.BaseFunction
{
    public abstract partial class AlgoTradeBaseFunction : IAlgoTradeFunction
    {
        #region Function

        #region CreateChartGraphic

        /// <summary>
        /// The JIT is told not to inline this method, so it keeps its own stack frame even though
        /// it only forwards its arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        protected virtual MBool CreateChartGraphic(MString name, MInt type, MInt window, MDateTime time1, MDouble price1, MDateTime? time2, MDouble? price2, MDateTime? time3, MDouble? price3, MDateTime? time4, MDouble? price4, MDateTime? time5, MDouble? price5, MDateTime? time6, MDouble? price6, MDateTime? time7, MDouble? price7, MDateTime? time8, MDouble? price8, MDateTime? time9, MDouble? price9, MDateTime? time10, MDouble? price10, MDateTime? time11, MDouble? price11, MDateTime? time12, MDouble? price12, MDateTime? time13, MDouble? price13, MDateTime? time14, MDouble? price14, MDateTime? time15, MDouble? price15, MDateTime? time16, MDouble? price16, MDateTime? time17, MDouble? price17, MDateTime? time18, MDouble? price18, MDateTime? time19, MDouble? price19, MDateTime? time20, MDouble? price20, MDateTime? time21, MDouble? price21, MDateTime? time22, MDouble? price22, MDateTime? time23, MDouble? price23, MDateTime? time24, MDouble? price24, MDateTime? time25, MDouble? price25, MDateTime? time26, MDouble? price26, MDateTime? time27, MDouble? price27, MDateTime? time28, MDouble? price28, MDateTime? time29, MDouble? price29, MDateTime? time30, MDouble? price30, MColor? graphColor, MString sToolTip, MBool? bOpenOrder)
        {
            #region Update 13/01/2016 
            #region function
            // Only time1 and price1 are required. For each optional time, null stays null and any
            // other value is unwrapped through csDatetime into a DateTime?. Prices, color and the
            // order flag are cast as nullable, so a null argument arrives at the chart as null.
            // Times and prices are checked separately, so a call with time2 set and price2 null
            // forwards exactly that combination.
            bool isCreated = this.Chart.CreateChartGraphic((string)name, AlgoTradeHelper.MQLObjectTypeToIFXChartObjectType((int)type),
                               (int)window, time1.csDatetime, (double)price1, time2 == null ? null : new DateTime?(time2.Value.csDatetime), (double?)price2, 
                                time3 == null ? null : new DateTime?(time3.Value.csDatetime), (double?)price3, time4 == null ? null : new DateTime?(time4.Value.csDatetime), (double?)price4, time5 == null ? null : new DateTime?(time5.Value.csDatetime),
                                (double?)price5, time6 == null ? null : new DateTime?(time6.Value.csDatetime), (double?)price6, time7 == null ? null : new DateTime?(time7.Value.csDatetime), (double?)price7, time8 == null ? null : new DateTime?(time8.Value.csDatetime),
                                (double?)price8, time9 == null ? null : new DateTime?(time9.Value.csDatetime), (double?)price9, time10 == null ? null : new DateTime?(time10.Value.csDatetime), (double?)price10, time11 == null ? null : new DateTime?(time11.Value.csDatetime),
                                (double?)price11, time12 == null ? null : new DateTime?(time12.Value.csDatetime), (double?)price12, time13 == null ? null : new DateTime?(time13.Value.csDatetime), (double?)price13, time14 == null ? null : new DateTime?(time14.Value.csDatetime),
                                (double?)price14, time15 == null ? null : new DateTime?(time15.Value.csDatetime), (double?)price15, time16 == null ? null : new DateTime?(time16.Value.csDatetime), (double?)price16, time17 == null ? null : new DateTime?(time17.Value.csDatetime),
                                (double?)price17, time18 == null ? null : new DateTime?(time18.Value.csDatetime), (double?)price18, time19 == null ? null : new DateTime?(time19.Value.csDatetime), (double?)price19, time20 == null ? null : new DateTime?(time20.Value.csDatetime),
                                (double?)price20, time21 == null ? null : new DateTime?(time21.Value.csDatetime), (double?)price21, time22 == null ? null : new DateTime?(time22.Value.csDatetime), (double?)price22, time23 == null ? null : new DateTime?(time23.Value.csDatetime),
                                (double?)price23, time24 == null ? null : new DateTime?(time24.Value.csDatetime), (double?)price24, time25 == null ? null : new DateTime?(time25.Value.csDatetime), (double?)price25, time26 == null ? null : new DateTime?(time26.Value.csDatetime),
                                (double?)price26, time27 == null ? null : new DateTime?(time27.Value.csDatetime), (double?)price27, time28 == null ? null : new DateTime?(time28.Value.csDatetime), (double?)price28, time29 == null ? null : new DateTime?(time29.Value.csDatetime),
                                (double?)price29, time30 == null ? null : new DateTime?(time30.Value.csDatetime), (double?)price30, graphColor == null ? null : new Color?((Color)graphColor), (string)sToolTip, bOpenOrder == null ? null : new bool?((bool)bOpenOrder));
            // _LastError is overwritten on every call, so a success clears the code left by an
            // earlier failure.
            if (isCreated) this._LastError = 0;
            else this._LastError = 3;
            #endregion
            // The plain bool from the chart is returned as the MBool result.
            return isCreated;
            #endregion 
        }
        /// <summary>
        /// Three-point form: all three anchors are non-nullable, so every point is always supplied,
        /// and no color, tooltip or open-order flag is passed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining
        )]
        public virtual MBool CreateChartGraphic(MString name, MInt type, MInt window,
                                                MDateTime time1, MDouble price1,
                                                MDateTime time2, MDouble price2, MDateTime time3, MDouble price3)
        {
            // Points 2 and 3 are always wrapped as non-null nullable values, so the chart call
            // receives three concrete anchors. For example, a call with time1/price1, time2/price2
            // and time3/price3 forwards all six values with none missing.
            bool isCreated = this.Chart.CreateChartGraphic((string)name, AlgoTradeHelper.MQLObjectTypeToIFXChartObjectType((int)type), (int)window,
                                time1.csDatetime, (double)price1,
                                new DateTime?(time2.csDatetime), new double?((double)price2), new DateTime?(time3.csDatetime), new double?((double)price3));
            // The error mapping matches the protected overload, so _LastError reads the same
            // whichever overload ran last.
            if (isCreated) this._LastError = 0;
            else this._LastError = 3;
            return isCreated;
        }
        #endregion

        #endregion
    }
}
