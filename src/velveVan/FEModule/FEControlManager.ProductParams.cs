/*
 * Answers product, client and account lookups for the manager, and groups tradable products into
 * quote tabs. Product queries read m_productParamList under the m_productLock reader lock. Account
 * queries read m_accountList under m_accountLock. UserInfo.bAgent and UserInfo.sSystemType decide
 * which products count for the current user. The description-based GetProductParam first resolves
 * a market code with GetMarketCode and then defers to the market-code overload, and the
 * three-argument visibility filter wraps the four-argument one while holding the lock.
 */
using velveVan.Trade.Listener;
using belriNo;
using jaldaNia;
using System;
using System.Collections.Generic;
using teldaRex;
using System.Linq;

namespace velveVan.FEModule
{
    public partial class FEControlManager : FEClientUpdateListener, ClientUpdateListener
    {
        /// <summary>
        /// Adds one product to the caller's quote-tab grouping, keyed by sProductDescription.
        /// dictQuoteType holds the groups, and listQuoteType keeps the group names in the order
        /// they were first seen.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddQuoteTabList(FXClientProductParam cpp, ref Dictionary<string, FEQuoteTabDetail> dictQuoteType, ref List<string> listQuoteType)
        {
            FEQuoteTabDetail qtd;

            // Agents only group products that are not bound to a client.
            if (UserInfo.bAgent && cpp.sClientCode != "")
            {
                return;
            }
            // Only tradable products (visibility 1 or 3) are grouped.
            if (cpp.nVisibility != 1 && cpp.nVisibility != 3)
            {
                return;
            }
            if (cpp.sProductDescription == null)
            {
                return;
            }

            // Within an existing group, market code is the dedupe key: a second product with the
            // same nMarketCode is dropped even if it is a different object. Two null market codes
            // also count as equal.
            if (dictQuoteType.ContainsKey(cpp.sProductDescription))
            {
                qtd = dictQuoteType[cpp.sProductDescription];

                var match = false;
                foreach (var c in qtd.ListAllProduct)
                {
                    if (c.nMarketCode != cpp.nMarketCode)
                    {
                        continue;
                    }
                    match = true;
                    break;
                }
                if (match)
                {
                    return;
                }

                qtd.ListAllProduct.Add(cpp);
            }
            else
            {
                // nType must have a value here, because Nullable.Value throws for a new
                // description whose product type is null.
                qtd = new FEQuoteTabDetail(cpp.sProductDescription, cpp.nType.Value);
                dictQuoteType.Add(qtd.QuoteTypeName, qtd);
                listQuoteType.Add(qtd.QuoteTypeName);

                // Add FXClientProductParam to the group list
                if (qtd.ListAllProduct.Contains(cpp))
                {
                    return;
                }
                qtd.ListAllProduct.Add(cpp);
            }
        }

        /// <summary>
        /// Returns the field itself rather than a copy, and takes no lock, so callers see and share
        /// any later change to it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<string> GetProductQSDescriptionList()
        {
            return m_productQSDescriptionList;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<FXClientProductParam> GetProductParamList()
        {
            return m_productParamList;
        }


        /// <summary>
        /// Finds the product for a client on one market. It returns null if the product list or
        /// UserInfo is missing, or if nothing fits.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FXClientProductParam GetProductParam(string sClientCode, int nMarketCode)
        {
            List<FXClientProductParam> cppList = null;

            m_productLock.AcquireReaderLock(-1);
            try
            {
                if (m_productParamList == null || UserInfo == null)
                {
                    return null;
                }
                // The copy is made under the reader lock so the search below can run without
                // holding it.
                cppList = new List<FXClientProductParam>(m_productParamList);
            }
            finally
            {
                m_productLock.ReleaseReaderLock();
            }

            FXClientProductParam defaultProduct = null;
            FXClientProductParam selectedProduct = null;

            foreach (FXClientProductParam cpp in cppList)
            {
                // A client-bound product on this market becomes the default only while no unbound
                // product on this market has been found, and the selected product when its client
                // code matches.
                if (cpp.nMarketCode == nMarketCode && cpp.sClientCode != "")
                {
                    // A client-bound default is always replaced, so the default ends as the last
                    // unbound product on the market, or else the last client-bound one. For
                    // example, with B (client C1) and then A (client "") on market 5, the default
                    // is B and then A, and A stays.
                    if (defaultProduct == null || defaultProduct.sClientCode != "")
                    {
                        defaultProduct = cpp;
                    }
                    // There is no break, so if several products on the market share this client
                    // code, the last one wins.
                    if (cpp.sClientCode == sClientCode)
                    {
                        selectedProduct = cpp;
                    }
                    continue;
                }
                else if (cpp.nMarketCode == nMarketCode && UserInfo.bAgent)
                {
                    if (cpp.sClientCode == "")
                    {
                        defaultProduct = cpp;
                        continue;
                    }
                }
            }

            // An agent who asks with a blank code or their own user code gets the default, which
            // may be null, and never the selected product.
            if (UserInfo.bAgent)
            {
                if (sClientCode == "" || sClientCode == UserInfo.sUserCode)
                {
                    return defaultProduct;
                }
            }

            // Only client-bound products can be selected, so a non-agent asking with a blank
            // client code always gets null.
            if (selectedProduct != null)
            {
                return selectedProduct;
            }

            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FXClientProductParam GetProductParam(string sClientCode, string sQSDescription)
        {
            // GetMarketCode returns -1 when no product has this description, and the guard then
            // turns that into a null result.
            int nMarketCode = GetMarketCode(sQSDescription);
            if (nMarketCode > 0)
            {
                return GetProductParam(sClientCode, nMarketCode);
            }
            return null;
        }

        /// <param name="nVisibleType">0: trade; 1: stream</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<FXClientProductParam> GetUserVisibleProductParam(string sClientCode, bool isAgent, int nVisibleType)
        {
            // The lock stays held while the live list is filtered, because GetProductParamList
            // returns the field without copying it. A null list throws inside the inner loop and
            // ends in its catch, so the result is null.
            m_productLock.AcquireReaderLock(-1);
            try
            {
                List<FXClientProductParam> cppList = GetUserVisibleProductParam(sClientCode, isAgent, nVisibleType, GetProductParamList());
                return cppList;
            }
            finally
            {
                m_productLock.ReleaseReaderLock();
            }
            
        }

        /// <param name="nVisibleType">0: trade; 1: stream</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<FXClientProductParam> GetUserVisibleProductParam(string sClientCode, bool isAgent, int nVisibleType, List<FXClientProductParam> cppList)
        {
            List<FXClientProductParam> cppReturnList = null;

            try
            {
                cppReturnList = new List<FXClientProductParam>();

                foreach (FXClientProductParam cpp in cppList)
                {
                    // Agents see only unbound products, and other users see only the products
                    // whose client code equals theirs. A user asking with "" therefore gets the
                    // unbound products too.
                    if (isAgent && cpp.sClientCode != "")
                    {
                        continue;
                    }
                    if (!isAgent && cpp.sClientCode != sClientCode)
                    {
                        continue;
                    }

                    // Visibility 3 passes both filters, 1 only trade and 2 only stream. Any
                    // nVisibleType other than 0 or 1 yields an empty list.
                    if (nVisibleType == 0)
                    {
                        if (cpp.nVisibility == 1 ||
                            cpp.nVisibility == 3)
                        {
                            cppReturnList.Add(cpp);
                            continue;
                        }
                    }


                    if (nVisibleType == 1)
                    {
                        if (cpp.nVisibility == 2 ||
                            cpp.nVisibility == 3)
                        {
                            cppReturnList.Add(cpp);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // On any exception the caller gets null rather than a partial list, and the error
                // is logged as FATAL.
                cppReturnList = null;
                Logger.Log(EventLogLevel.FATAL, "Error when getting user visible product", e);
            }
            return cppReturnList;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsProductSupportFX(FXClientProductParam cpp)
        {
            bool bRet = false;
            int? tradability = cpp.nTradability;

            // Tradability 1 or 3 allows FX. A value of 2, any other value, or null leaves bRet
            // false.
            if (tradability != null)
            {
                switch (tradability.Value)
                {
                    case 1:
                    case 3:
                        {
                            bRet = true;
                            break;
                        }
                    case 2:
                        {
                            bRet = false;
                            break;
                        }
                    default:
                        break;
                }
            }

            if (!bRet)
            {
                return false;
            }

            // Even a tradable product is refused unless the user's system type is FX.
            if (!ControlManager.SYSTEM_TYPE_FX.Equals(UserInfo.sSystemType))
            {
                return false;
            }

            // The lifted != makes a null master type count as supported. Only an explicit option
            // master type is refused.
            int? productType = cpp.nMasterType;
            return productType != ModelConst.MASTER_TYPE_OPTION;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsProductSupportOption(FXClientProductParam cpp, int optionType)
        {
            bool bRet = false;

            // Option type 11 is offered only under the MM system, and every other option type only
            // under FX. For example, with sOptionProduct "1,3,11" and optionType 3 under FX the
            // answer is true, while optionType 11 under FX is false before any parsing.
            if ((ControlManager.SYSTEM_TYPE_FX.Equals(UserInfo.sSystemType) && optionType != 11)
                || (ControlManager.SYSTEM_TYPE_MM.Equals(UserInfo.sSystemType) && optionType == 11))
            {
                if (cpp.sOptionProduct != null)
                {
                    // Every comma-separated entry must parse as an integer, because int.Parse
                    // throws on an empty or non-numeric piece that is reached before a match.
                    string[] asOptionType = cpp.sOptionProduct.Split(new char[] { ',' });
                    foreach (string sOption in asOptionType)
                    {
                        if (int.Parse(sOption) == optionType)
                        {
                            bRet = true;
                            break;
                        }
                    }
                }
            }

            return bRet;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetMarketCode(string sQSDescription)
        {
            int nMarketCode;

            // -1 is returned when the list is null or no product has this description. It is never
            // a positive code, so callers can test for a value greater than 0.
            nMarketCode = -1;

            m_productLock.AcquireReaderLock(-1);
            try
            {
                if (m_productParamList != null)
                {
                    foreach (FXClientProductParam cpp in m_productParamList)
                    {
                        if (cpp.sQSDescription == sQSDescription)
                        {
                            // The first match wins, and it must carry a market code, or Value
                            // throws.
                            nMarketCode = cpp.nMarketCode.Value;
                            break;
                        }
                    }
                }

                return nMarketCode;
            }
            finally
            {
                m_productLock.ReleaseReaderLock();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FXClient GetClient(string sClientCode)
        {
            if (ClientList == null)
            {
                return null;
            }

            List<FXClient> fxClientList = ClientList;
            // Enumerable.Reverse produces a reversed copy and leaves ClientList in its order. The
            // search below therefore returns the last entry that matches.
            fxClientList = Enumerable.Reverse(fxClientList).ToList();
            {
                FXClient fxClient = null;
                foreach (FXClient client in fxClientList)
                {
                    int? fxClientBranchCode = client.nBranchCode;
                    int clientBranchCode = m_controlManager.BranchCode;
                    // A client matches only in the manager's own branch. A null nBranchCode never
                    // equals the int branch code.
                    if ((fxClientBranchCode == clientBranchCode) && (client.sClientCode == sClientCode))
                    {
                        fxClient = client;
                        break;
                    }
                }
                return fxClient;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FXClientAccount GetClientAccount(string sClientCode)
        {
            m_accountLock.AcquireReaderLock(-1);
            List<FXClientAccount> accounts;
            try
            {
                if (m_accountList == null)
                {
                    return null;
                }
                // Only the list reference is read under the lock. The search below runs on that
                // same list object after the lock is released.
                accounts = m_accountList;
            }
            finally
            {
                m_accountLock.ReleaseReaderLock();
            }

            {
                FXClientAccount account = null;
                // Returns the first account with this client code, or null when none has it.
                foreach (FXClientAccount acct in accounts)
                {
                    if (acct.sClientCode == sClientCode)
                    {
                        account = acct;
                        break;
                    }
                }
                return account;
            }
        } 

        /// <summary>
        /// Return registered fx currency pairs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<FXCurrencyPair> GetProductFXCurrencyPairList()
        {
            // Returns the stored list itself, with no lock and no copy.
            return m_productFXCurrencyPairList;
        }

    }

}
