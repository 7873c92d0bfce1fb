/*
 * Defines the indicator kinds and a composite lookup key for indicator requests, so that keys
 * built separately from the same product, period, indicator kind and parameter list compare equal
 * and hash alike, as dictionary and set keys require. The parameter list is kept by reference, so
 * changing it after a key is built changes that key's hash and equality.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Windows.Forms;
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using belriNo;
using belriNo.Abstractmodel;
using velveVan.FEModule;
using System.Collections.Concurrent;
using velveVan.FEModule.ChartModule;
using static AlgoTrade.Program;

namespace AlgoTrade.LiveTrade
{
    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
    {
#region Event 
#endregion

#region Variable
        
        #region Little Class


        /// <summary>
        /// Indicator kinds a key can name; keys compare them by value, so keys for different kinds
        /// never match.
        /// </summary>
        private enum AlgoTradeStudy 
        {
            AC, AD, ADX, Alligator, AO, ATR, Bands, BandsOnArray, 
            BearsPower, BullsPower, BWMFI, CCI, CCIOnArray, DeMarker, 
            Envelopes, EnlopesOnArray, Force, Fractals, Gator, Ichimoku, 
            MA, MACD, MAOnArray, MFI, Momentum, MomentumOnArray, OBV, 
            OsMA, RecalcIndex, RSI, RSIOnArray, RVI, SAR, StdDev, 
            StdDevOnArray, Stochastic, WPR
        }

        private partial class AlgoTradeStudyKey 
        {
            public int nPeriod { get; private set; }
            public AlgoTradeStudy studyType { get; private set; }
            public List<KeyValuePair<string, object>> listParameter { get; private set; }

            /// <summary>
            /// Stores the arguments as given, without copying or checking them.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public AlgoTradeStudyKey(string sProduct, int nPeriod, AlgoTradeStudy studyType, List<KeyValuePair<string, object>> listParameter) 
            {
                this.sProduct = sProduct;
                this.nPeriod = nPeriod;
                this.studyType = studyType;
                this.listParameter = listParameter;
            }

            /// <summary>
            /// XORs the product, period, kind and every parameter key and value hash, so the result
            /// does not depend on parameter order and stays consistent with Equals; a pair listed
            /// twice cancels itself, e.g. two identical pairs add nothing to the hash.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override int GetHashCode()
            {
                int result = sProduct.GetHashCode() ^ nPeriod.GetHashCode() ^ studyType.GetHashCode();

                for (int i = 0; i < listParameter.Count; i++) 
                {
                    result = result ^ (listParameter[i].Key.GetHashCode() ^ listParameter[i].Value.GetHashCode());
                }

                return result;
            }

            /// <summary>
            /// Keys match when product, period, kind and parameter count agree and, index by index,
            /// parameter keys are equal strings and parameter values have equal hash codes; values
            /// are compared by hash rather than by Equals, and the same pairs in another order do
            /// not match.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override bool Equals(object obj)
            {
                bool result = false;

                if (obj.GetType() != this.GetType())
                    return false;

                AlgoTradeStudyKey obj2 = (AlgoTradeStudyKey)obj;

                if (obj2.sProduct != sProduct)
                    return false;

                if (obj2.nPeriod != nPeriod)
                    return false;

                if (obj2.studyType != studyType)
                    return false;

                if (obj2.listParameter.Count != listParameter.Count)
                    return false;

                for (int i = 0; i < listParameter.Count; i++) 
                {
                    KeyValuePair<string, object> a = obj2.listParameter[i];
                    KeyValuePair<string, object> b = listParameter[i];

                    if (a.Key != b.Key)
                        return false;

                    if (a.Value.GetHashCode() != listParameter[i].Value.GetHashCode())
                        return false;
                }

                result = true;

                return result;
            }
        }
	
		#endregion
#endregion
	}
}
