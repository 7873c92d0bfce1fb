/*
 * Passes app suspend and resume events on to ControlManager and loads the account types and client
 * clusters from AccountWorker. After a resume, the quote listener restarts only when
 * ASConnectionState is not its default value. FetchAccountTypeAndClusterMap reads ControlManager's
 * account type list and cluster map, then adds one entry per new account type.
 */
using System;
using System.Collections.Generic;
using velveVan.APIData;
using belriNo;
using teldaRex;
using teldaRex.Rec;
using System.Diagnostics;
using System.Threading.Tasks;
using velveVan.Conn;
using System.Collections.Concurrent;
using velveVan.Trade;
using zalviVo;
using jaldaNia;
using System.Runtime.CompilerServices;
using velveVan.APIData.SwitchAccount;

[assembly: InternalsVisibleTo("velveVanTest")]
namespace velveVan
{
    public partial class RequestManager
    {

        /// <summary>
        /// Being async void, this cannot be awaited by callers.
        /// </summary>
        public async void OnASSuspended()
        {
            await ControlManager.OnASSuspended();
        }

        public async void OnASResumed(bool isSuspendedForLongTime)
        {
            // ControlManager must finish resuming before the quote listener is restarted.
            await ControlManager.OnASResumed(isSuspendedForLongTime);
            
            //Restart only quote connection
            if(ASConnectionState != default(ASConnectionState))        
                StartQuoteUpdateListener();            
        }

        public async Task FetchAccountTypeAndClusterMap()
        {
            List<string> accountTypeList = ControlManager.AccountTypeList;
            Dictionary<string, ClientCluster> clientClusterMap = ControlManager.ClientClusterMap;
            NResultSet recResultSetList = await AccountWorker.GetClientClusterAsync(ControlManager);
            NRecord rec = null;
            // Each record is read in turn until Next returns false.
            while (recResultSetList.Next())
            {
                rec = recResultSetList.Rec();
                string sClientLoginID = rec.GetStringValueByTag("sClientLoginID");
                string sAgentLoginID = rec.GetStringValueByTag("sAgentLoginID");
                string sAgentCode = rec.GetStringValueByTag("sAgentCode");
                string sClientCode = rec.GetStringValueByTag("sClientCode");
                string sAccountType = rec.GetStringValueByTag("sAccountType");
                bool? bCurrent = rec.GetBooleanValueByTag("bCurrent");
                int? nBranchCode = rec.GetIntValueByTag("nBranchCode");
                string sServerName = rec.GetStringValueByTag("sServerName");
                string sLastAccountType = rec.GetStringValueByTag("sLastAccountType");
                // This is set on every record, so the last record's value is what remains.
                ControlManager.LastAccountType = sLastAccountType;
                // A null or false bCurrent leaves the current type and server unchanged.
                if (bCurrent == true)
                {
                    ControlManager.CurrentAccountType = sAccountType;
                    ControlManager.CurrentServer = sServerName;
                }
                // Records with a null or empty account type are skipped.
                if (sAccountType != null && !sAccountType.Equals(""))
                {
                    // Only the first record for each account type is kept, so the list has no
                    // duplicates and keeps first-seen order.
                    if (!clientClusterMap.ContainsKey(sAccountType))
                    {
                        // The cast throws if nBranchCode is null.
                        clientClusterMap[sAccountType] = new ClientCluster((int)nBranchCode, sAgentLoginID, sClientLoginID, sServerName);
                        accountTypeList.Add(sAccountType);
                    }
                }
            }
        }

    }
}
