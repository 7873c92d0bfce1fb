/*
 * Holds a single nested enum of study identifiers, with no logic or state.
 */
namespace pelraTro
{
    public class FXTAChartConst
    {
        public enum FXTAStudy
        {
            /// <summary>
            /// Members take implicit int values from 0 in declaration order, so ATR is 0 and WMA is
            /// 17; inserting or reordering members shifts every later value.
            /// </summary>
            ATR,            
            BOL,
            CV,
            DPO,
            EMA,
            FSTO,
            MACD,
            MOM,
            MI,
            SAR,
            PO,
            ROC,
            RSI,
            SMA,
            SSTO,
            StdDev,
            WC,
            WMA,
            WR,
            WAD,
            AC,
            ADX,
            DeMarker,
            Ichimoku,
            Alligator,
            AO,
            BearPower,
            BullPower,
            CCI,
            Envelope,
            Fractal,
            Gator,
            OsMA,
            RVI,

            /// <summary>
            /// The blank line does not affect numbering: BOL_SHADOW is 34 and MACD_SHADOW is 35.
            /// </summary>
            BOL_SHADOW,
            MACD_SHADOW
        };
    }
}
