/*
 * Rebuilds cached state that is derived from the control manager's data: each activated client's
 * outstanding option premium, the read-only flags and branch properties on FEServerProperties, and
 * the product lists. The methods that replace shared collections hold a writer lock for the whole
 * rebuild and release it in finally, so readers never see a half-built map or list.
 * RebuildProductList can reorder m_productParamList by the trade limit setting. It then derives
 * index-aligned lists from it, builds quote tabs, sets the forward point flag and notifies
 * listeners. GetCloseExRate and GetMatrixRebase pass straight through to the control manager.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using belriNo;
using velveVan.Trade.Listener;
using velveVan.Trade;
using jaldaNia;
using teldaRex;
using zalviVo;

namespace velveVan.FEModule
{
    /// <summary>
    /// FE's control manager utilizes the control manager and implements API for FE to get onwanted data from control manager
    /// Also this class ables to manipulate data from control manager
    /// </summary>
    public partial class FEControlManager : FEClientUpdateListener
    {
        /// <summary>
        /// Rebuilds the premium map from scratch. Every activated client starts at 0, then each
        /// outstanding OPTION order for a client in that map adds its premium. Orders for clients
        /// not in the activated list are skipped. A null premium sets the client's total to null,
        /// and a later order treats that null as 0. For example, premiums 5, null, 3 give 5, then
        /// null, then 3.
        /// </summary>
        private void RecalculateOutstandingPremium()
        {
            // A timeout of -1 waits without limit for the writer lock.
            m_clientOutstandingPremiumLock.AcquireWriterLock(-1);
            try
            {
                List<string> activatedClientList = this.m_controlManager.ActivatedClientList;
                List<FXOrderOpen> outstandingOrderList = this.OutstandingOrderList;
                // The map is replaced, not cleared, so a client that is no longer activated loses
                // its entry.
                this.m_mapClientOutstandingPremium = new Dictionary<string, Decimal?>();
                foreach (string activatedClient in activatedClientList)
                    this.m_mapClientOutstandingPremium[activatedClient] = new Decimal?(0M);
                foreach (FXOrderOpen fxOrderOpen in outstandingOrderList)
                {
                    if (fxOrderOpen.nOrderType == FXOrderType.OPTION.nType && this.m_mapClientOutstandingPremium.ContainsKey(fxOrderOpen.sClient))
                    {
                        Decimal? nullable1 = this.m_mapClientOutstandingPremium[fxOrderOpen.sClient];
                        Decimal num = nullable1.HasValue ? nullable1.Value : 0M;
                        Dictionary<string, Decimal?> premiumDictionary = this.m_mapClientOutstandingPremium;
                        string sClient = fxOrderOpen.sClient;
                        Decimal? nullable2 = fxOrderOpen.numPremium;
                        // This follows lifted decimal addition: the running total plus a null
                        // premium gives null instead of keeping the total.
                        Decimal? nullable3 = nullable2.HasValue ? new Decimal?(num + nullable2.GetValueOrDefault()) : new Decimal?();
                        premiumDictionary[sClient] = nullable3;
                    }
                }
            }
            finally
            {
                // Releasing in finally keeps the lock from staying held if reading the lists or
                // orders throws.
                this.m_clientOutstandingPremiumLock.ReleaseWriterLock();
            }
        }

        public CloseExRate GetCloseExRate(int nMarketCode)
        {
            return m_controlManager.GetCloseExRate(nMarketCode);
        }

        public MatrixRebase GetMatrixRebase(int nBranchCurrency, int nProductCurrency, int nMarketCode)
        {
            return m_controlManager.GetMatrixRebase(nBranchCurrency, nProductCurrency, nMarketCode);
        }

        /// <summary>
        /// Branch parameters are pushed into the server properties only when a branch setting
        /// exists; otherwise the properties keep their previous values.
        /// </summary>
        private void RebuildBranchParameter()
        {
            FXBranchSetting fxBranchSetting = this.BranchSetting;
            if (fxBranchSetting != null)
            {
                FEServerProperties.FEInstance.UpdatePropertiesWithBranchParameter(fxBranchSetting.GetBranchParameters());
            }
        }

        /// <summary>
        /// Derives IsUserReadOnly from the agent's parameters when the user is an agent, and
        /// otherwise from the first client's parameters. Then it folds that flag into IsReadOnly.
        /// </summary>
        private void RebuildAgentAndClientParameter()
        {
            IDictionary<string, object> clientParameters;
            // If the user is an agent but m_fxAgent is null, IsUserReadOnly keeps whatever value
            // it had before.
            if (m_controlManager.UserInfo.bAgent)
            {
                if (this.m_fxAgent != null)
                {
                    clientParameters = this.m_fxAgent.GetAgentParmeters();
                    // The value must equal the string "1" under object.Equals, so a boxed integer
                    // 1 would not count as read-only.
                    if (clientParameters.ContainsKey("nReadOnly") && clientParameters["nReadOnly"].Equals("1"))
                    {
                        FEServerProperties.FEInstance.IsUserReadOnly = true;
                    }
                    else
                    {
                        FEServerProperties.FEInstance.IsUserReadOnly = false;
                    }
                }
            }
            else
            {
                // Indexing element 0 requires ClientList to hold at least one client, or the
                // indexer throws.
                clientParameters = ClientList[0].clientParameters;
                if (clientParameters != null && clientParameters.ContainsKey("nReadOnly") && clientParameters["nReadOnly"].Equals("1"))
                {
                    FEServerProperties.FEInstance.IsUserReadOnly = true;
                }
                else
                {
                    FEServerProperties.FEInstance.IsUserReadOnly = false;
                }
            }

            // The combined flag only ever turns on here: because IsReadOnly is ORed with its own
            // value, this line never clears it once it is true.
            FEServerProperties.FEInstance.IsReadOnly = FEServerProperties.FEInstance.IsReadOnly || FEServerProperties.FEInstance.IsUserReadOnly || FEServerProperties.FEInstance.IsBranchReadOnly;
        }

        /// <summary>
        /// Will be called when branch setting is changed
        /// </summary>
        private void RebuildProductParamListLight()
        {
            // Only agents are filtered; for other users the product list is left as it is, apart
            // from taking and releasing the lock.
            m_productLock.AcquireWriterLock(-1);
            try
            {
                if (m_controlManager.UserInfo.bAgent)
                {
                    //Group the productParam by sBranchSetCode
                    List<FXClientProductParam> copyProductParamLight = new List<FXClientProductParam>();
                    List<int> marketCodeList = new List<int>();
                    foreach (FXClientProductParam productParam in this.m_productParamList)
                    {
                        // Entries with an empty branch set code are always kept. For the other
                        // entries nMarketCode.Value throws if the market code is null, and the
                        // finally block still releases the lock.
                        if (productParam.sBranchSetCode.Equals(""))
                        {
                            //add everything with empty GroupCode
                            copyProductParamLight.Add(productParam);
                        }
                        else
                        {
                            //add "GroupCode" with no duplicate MarketCode
                            if (!marketCodeList.Contains(productParam.nMarketCode.Value))
                            {
                                // The first grouped entry seen for a market code is always kept;
                                // its code is recorded so later entries with the same code go
                                // through _CheckAdd.
                                copyProductParamLight.Add(productParam);
                                marketCodeList.Add(productParam.nMarketCode.Value);
                            }
                            else
                            {
                                //Add GroupCode with the lowest tier
                                foreach (FXClientProductParam copiedProduct in copyProductParamLight)
                                {
                                    // A later entry is added if _CheckAdd returns true against any
                                    // entry already copied. Entries with a different market code
                                    // always return false, so in effect only same-code entries
                                    // decide.
                                    if (_CheckAdd(productParam, copiedProduct))
                                    {
                                        copyProductParamLight.Add(productParam);
                                        break;
                                    }
                                }
                            }//end of else

                        }//end of else
                    }//end of foreach

                    // If nothing was kept, for example because the source list was empty, the old
                    // list is left untouched rather than emptied.
                    if (copyProductParamLight.Count != 0)
                    {
                        //Clear the old setting and replace it with our parsed result
                        this.m_productParamList.Clear();
                        this.m_productParamList.AddRange(copyProductParamLight);
                    }//end of if
                }//end of if
            }
            finally
            {
                this.m_productLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Will be called when branch setting is changed
        /// <param name="param1">parameter which we find the lowest tier in</param>
        /// <param name="param2">parameter we want to compare with</param>
        /// <see cref="RebuildProductParamListLight"/>
        /// </summary>
        private bool _CheckAdd(FXClientProductParam param1, FXClientProductParam param2)
        {
            // Returns false when the market codes differ or param1 has an empty branch set code.
            // Two null codes count as equal, while null against 5 differs. Otherwise the first
            // listed field that matches its rule returns true. Contract size, margin type,
            // commission type, tradability and visibility count when equal. Day commission, day
            // margin, day hedge margin and discount commission count when different. If none of
            // these rules hold, it returns false.
            try
            {
                int? nullable1 = param1.nMarketCode;
                int? nullable2 = param2.nMarketCode;
                if (!(nullable1.GetValueOrDefault() == nullable2.GetValueOrDefault() && nullable1.HasValue == nullable2.HasValue) || param1.sBranchSetCode.Equals(""))
                    return false;
                if (param2.nContractSize.Equals(param1.nContractSize))
                    return true;
                if (!param2.numDayCommission.Equals(param1.numDayCommission))
                    return true;
                if (!param2.numDayMargin.Equals(param1.numDayMargin))
                    return true;
                if (!param2.numDayHedgeMargin.Equals(param1.numDayHedgeMargin))
                    return true;
                if (param2.nMarginType.Equals(param1.nMarginType))
                    return true;
                if (param2.nCommissionType.Equals(param1.nCommissionType))
                    return true;
                if (!param2.numDiscountCommission.Equals(param1.numDiscountCommission))
                    return true;
                if (param2.nTradability.Equals(param1.nTradability))
                    return true;
                if (param2.nVisibility.Equals(param1.nVisibility))
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                // Any exception, such as a null branch set code or null field on param2, is logged
                // and treated as "do not add".
                this.Logger.Log(EventLogLevel.ERROR, "Build ClientProductParamLight Error", ex);
                return false;
            }
        }

        /// <summary>
        /// Will be called when Tx_C_PRODUCTPARAMUpdate comes
        /// </summary>
        private void RebuildProductList(bool isSwitchAccount)
        {
            // Everything in this rebuild happens under the product writer lock, including the
            // listener notification at the end.
            this.m_productLock.AcquireWriterLock(-1);
            try
            {
                //prepare basic data
                String[] nTradeLimitSetArray = FEServerProperties.FEInstance.GetTradeLimitSetting();
                // These lists are recreated on each call and filled in the same order as
                // m_productParamList, so index i in each refers to the same product.
                this.m_productDescriptionList = new List<string>();
                this.m_productQSDescriptionList = new List<string>();
                this.m_productMarketCodeList = new List<int>();
                this.m_productFXCurrencyPairList = new List<FXCurrencyPair>();
                this.m_productQuoteTypeDictionary = new Dictionary<object, object>();
                this.m_productQuoteTypeList = new List<object>();
                // The flag starts true and is cleared by any quote tab failure below, or when no
                // tabs are published.
                isQuoteTabSettingValid = true;//assume it is valid, set to false if failed in "AddQuote..."

                var quoteTabs = new Dictionary<String, FEQuoteTabDetail>();
                var lst_quoteTabNames = new List<String>();

                if (nTradeLimitSetArray.Length > 0)
                {
                    //rebuild the product sequence here according to the trade limit setting
                    List<FXClientProductParam> arrangedProductList = new List<FXClientProductParam>();
                    List<FXClientProductParam> otherProductList = new List<FXClientProductParam>();
                    // Groups products whose QS pair appears in the trade limit setting, one list
                    // per pair. The arranged order follows the dictionary's enumeration of these
                    // groups, not the order of the setting array.
                    Dictionary<string, List<FXClientProductParam>> productDic = new Dictionary<string, List<FXClientProductParam>>();
                    foreach (FXClientProductParam tempProduct in this.m_productParamList)
                    {
                        string mc = tempProduct.sQSPair;
                        bool isFound = false;
                        foreach (string tradeSettingMc in nTradeLimitSetArray)
                        {
                            if (mc.Equals(tradeSettingMc))
                            {
                                List<FXClientProductParam> tempList = null;
                                if (productDic.ContainsKey(tradeSettingMc))
                                {
                                    tempList = productDic[tradeSettingMc];
                                }
                                else
                                {
                                    tempList = new List<FXClientProductParam>();
                                    productDic[tradeSettingMc] = tempList;
                                }

                                // yes: remove the duped qs-pair
                                bool duped = false; //indicate whether the qs-pair has been put into tempList
                                foreach (var li in tempList)
                                {
                                    // Within a group, a product is a duplicate when both its QS
                                    // pair and its branch set code match an entry already kept.
                                    // Only the first is kept, so two "EURUSD" entries with the
                                    // same branch code leave one. Unmatched products are never
                                    // deduplicated.
                                    if (li.sQSPair.Equals(mc) && li.sBranchSetCode.Equals(tempProduct.sBranchSetCode))
                                    {
                                        duped = true;
                                        break;
                                    }
                                }
                                if (!duped)
                                {
                                    tempList.Add(tempProduct);
                                }

                                isFound = true;
                                break;
                            }
                        }
                        if (!isFound) //no, order by default
                        {
                            otherProductList.Add(tempProduct);
                        }
                    }

                    foreach (KeyValuePair<string, List<FXClientProductParam>> pair in productDic)
                    {
                        arrangedProductList.AddRange(pair.Value);
                    }

                    // The reordered list puts setting-matched products first and all others after
                    // them, in their original relative order.
                    this.m_productParamList = new List<FXClientProductParam>();
                    this.m_productParamList.AddRange(arrangedProductList);
                    this.m_productParamList.AddRange(otherProductList);
                }

                // all product in the list!!
                foreach (FXClientProductParam productParamObj in this.m_productParamList)
                {
                    //add FXCurrencyPair object
                    m_productFXCurrencyPairList.Add(new FXCurrencyPair((int)productParamObj.nMarketCode, productParamObj.sSymbol, (int)productParamObj.nMarketType, (int)productParamObj.nBidSide, (int)productParamObj.nAskSide, (int)productParamObj.nDecimal, productParamObj.sQSPair));
                    //get productList
                    this.m_productDescriptionList.Add(productParamObj.sSymbol);
                    this.m_productQSDescriptionList.Add(productParamObj.sQSPair);
                    // A null market code is stored as 0 in the market code list.
                    this.m_productMarketCodeList.Add(productParamObj.nMarketCode.HasValue ? productParamObj.nMarketCode.Value : 0);

                    if (FEServerProperties.FEInstance.IsSupportQuoteTab)
                    {
                        //get product quotetype list
                        try
                        {
                            // A failure for one product disables quote tabs but does not stop the
                            // other lists from being built for the remaining products.
                            AddQuoteTabList(productParamObj, ref quoteTabs, ref lst_quoteTabNames);
                        }
                        catch (Exception e)
                        {
                            isQuoteTabSettingValid = false;
                            this.Logger.Log(EventLogLevel.ERROR, "Failed in adding quote tab, Not supporting quote tab", e);
                        }
                    } //end of if
                }//end of foreach

                // Tabs are published only when quote tabs are supported, no product failed and at
                // least one tab was built. In every other case, including when support is off, the
                // previous DictQuoteType and ListQuoteType stay in place and an error is logged.
                if (FEServerProperties.FEInstance.IsSupportQuoteTab && isQuoteTabSettingValid && quoteTabs.Count() > 0)
                {
                    if (quoteTabs.Count() > 0)
                    {
                        // The "Custom" tab holds every product and is added after the tabs built
                        // from the products, so its name comes last in the list.
                        var customQuoteTab = new FEQuoteTabDetail("Custom", 0);
                        customQuoteTab.AddAllProduct(this.m_productParamList);
                        quoteTabs.Add("Custom", customQuoteTab);
                        lst_quoteTabNames.Add("Custom");
                    }

                    this.DictQuoteType = quoteTabs;
                    this.ListQuoteType = lst_quoteTabNames;
                }
                else
                {
                    isQuoteTabSettingValid = false;
                    this.Logger.Log(EventLogLevel.ERROR, "sQuoteTypeName and nType not found, Not Supporting quote tab", null);
                }

                //check forwardPoint to trigger OrderType changed event
                if (this.m_productParamList.Count > 0)
                {
                    // The forward point flag comes from the first product only: it is set when
                    // that product's nInterestType is 1, and cleared when it is null or any other
                    // value.
                    FXClientProductParam forwardPointObj = this.m_productParamList[0];
                    int? forwardPoint = forwardPointObj.nInterestType;

                    FEServerProperties.FEInstance.SetForwardPoint(forwardPoint.GetValueOrDefault() == 1 && forwardPoint.HasValue);
                }

                // Listeners are notified only after all derived lists and tabs have been rebuilt.
                this.NotifyClientProductParamChanged();
            }//end of try
            finally
            {
                this.m_productLock.ReleaseWriterLock();
            }//end of finally
        }
    }
}
