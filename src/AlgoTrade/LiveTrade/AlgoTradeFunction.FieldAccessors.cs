using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using velveVan;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using zalviVo;
using zalleVan.Common;
using belriNo;
using belriNo.Abstractmodel;
using pelraTro.Study;
using jaldaNia;
using QuoteClient;
using System;
using System.Reflection;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
        #region "照抄MQL"

        /// <summary>
        /// Each reader casts its argument to FXChartData, so passing any other type throws
        /// InvalidCastException, and reading .Value on an unset High, Close, Open, Low or Time
        /// throws as well.
        /// Volume is the bar's tick count, not traded size, widened to double.
        /// </summary>
        private static Program.MDouble VolumeOf(object productChartData){ return (double)((FXChartData)productChartData).Volume;}
        /// <summary>
        /// Only attributes declared directly on the member count, since inherit is false.
        /// </summary>
        private static bool IsInputParameterField(object f){ return ((MemberInfo)f).IsDefined(typeof(InputParameter), false);}
        private static FieldInfo AsFieldInfo(object f){ return (FieldInfo)f;}
        private Program.MValue GetProgramValue(FieldInfo f){ return (Program.MValue)f.GetValue(program);}
        /// <summary>
        /// IsSubclassOf is false for Program itself, so only derived script types match.
        /// </summary>
        private static bool IsProgramType(Type t){ return t.IsSubclassOf(typeof(Program));}
        /// <summary>
        /// Same epoch conversion as TimeOf; both must stay in step.
        /// </summary>
        private static Program.MDateTime RateTimeOf(object productChartData){ return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds((double)((FXChartData)productChartData).Timestamp);}
        private static Program.MDouble RateCloseOf(object productChartData){ return (double)((FXChartData)productChartData).Close.Value;}
        private static Program.MDouble RateOpenOf(object productChartData){ return (double)((FXChartData)productChartData).Open.Value;}
        private static Program.MDouble RateHighOf(object productChartData){ return (double)((FXChartData)productChartData).High.Value;}
        private static Program.MDouble RateLowOf(object productChartData){ return (double)((FXChartData)productChartData).Low.Value;}
        private static Program.MDouble RateVolumeOf(object productChartData){ return (double)((FXChartData)productChartData).Volume;}


        #endregion
    }
}
