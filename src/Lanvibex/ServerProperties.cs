using System;
using jaldaNia;
using velveVan.FEModule;

namespace Lanvibex
{
    /// <summary>
    /// The client's server properties: the engine's FEServerProperties and the flags the UI reads,
    /// taken from the same key=value properties.
    /// </summary>
    public class ServerProperties : FEServerProperties
    {
        /// <summary>
        /// The shared instance, which is also the engine's FEServerProperties.FEInstance.
        /// </summary>
        public static ServerProperties Instance
        {
            get
            {
                lock (syncRoot)
                {
                    if (!(instance is ServerProperties))
                    {
                        instance = new ServerProperties();
                    }
                    return (ServerProperties)instance;
                }
            }
        }

        /// <summary>
        /// Name of the channel (one of ChannelNames) that algo trading logs in to; null when the
        /// server names none.
        /// </summary>
        public string AlgoTradeChannel { get; private set; }
        public bool IsGreenUp { get; private set; } = true;
        public float DefaultFontSize { get; private set; }
        public int MaxDevMinimumPip { get; private set; }
        public int MaxDevMaximumPip { get; private set; }
        /// <summary>
        /// Market codes separated by ';', read together with DelayMaxDeviationFromTo ("from-to" per
        /// product, in the same order).
        /// </summary>
        public string DelayMaxDeviationProduct { get; private set; } = "";
        public string DelayMaxDeviationFromTo { get; private set; } = "";
        public bool IsShowPerformanceFees { get; private set; }
        public bool IsShowDividend { get; private set; }
        public bool IsShowBOE { get; private set; }

        public override void Init()
        {
            base.Init();
            if (PropertiesDict == null)
            {
                return;
            }

            AlgoTradeChannel = DictionaryHelper.GetValue<String, String>(PropertiesDict, "algoTradeChannel", null);
            IsGreenUp = bool.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isGreenUp", "true"));
            DefaultFontSize = float.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "defaultFontSize", "0"), System.Globalization.CultureInfo.InvariantCulture);
            MaxDevMinimumPip = int.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "maxDevMinimumPip", "0"));
            MaxDevMaximumPip = int.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "maxDevMaximumPip", "100"));
            DelayMaxDeviationProduct = DictionaryHelper.GetValue<String, String>(PropertiesDict, "delayMaxDeviationProduct", "");
            DelayMaxDeviationFromTo = DictionaryHelper.GetValue<String, String>(PropertiesDict, "delayMaxDeviationFromTo", "");
            IsShowPerformanceFees = bool.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isShowPerformanceFees", "false"));
            IsShowDividend = bool.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isShowDividend", "false"));
            IsShowBOE = bool.Parse(DictionaryHelper.GetValue<String, String>(PropertiesDict, "isShowBOE", "false"));
        }
    }
}
