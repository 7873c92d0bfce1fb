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

        public async void OnASSuspended()
        {
            await ControlManager.OnASSuspended();
        }

        public async void OnASResumed(bool isSuspendedForLongTime)
        {
            await ControlManager.OnASResumed(isSuspendedForLongTime);
            
            //Restart only quote connection
            if(ASConnectionState != default(ASConnectionState))        
                StartQuoteUpdateListener();            
        }

        public async Task FetchAccountTypeAndClusterMap()
        {
            // The list and map are the ControlManager's own collections, filled in place and never
            // cleared here, so calling this again only appends account types not yet present.
            List<string> accountTypeList = ((ControlManager)ControlManager).AccountTypeList;
            Dictionary<string, ClientCluster> clientClusterMap = ((ControlManager)ControlManager).ClientClusterMap;
            NResultSet recResultSetList = await AccountWorker.GetClientClusterAsync((ControlManager)ControlManager);
            NRecord rec = null;
            while (recResultSetList.Next())
            {
                rec = recResultSetList.Rec();
                string sClientLoginID = (string)rec.GetStringValueByTag("sClientLoginID");
                string sAgentLoginID = (string)rec.GetStringValueByTag("sAgentLoginID");
                string sAgentCode = (string)rec.GetStringValueByTag("sAgentCode");
                string sClientCode = (string)rec.GetStringValueByTag("sClientCode");
                string sAccountType = (string)rec.GetStringValueByTag("sAccountType");
                bool? bCurrent = rec.GetBooleanValueByTag("bCurrent");
                int? nBranchCode = (int?)rec.GetIntValueByTag("nBranchCode");
                string sServerName = (string)rec.GetStringValueByTag("sServerName");
                string sLastAccountType = (string)rec.GetStringValueByTag("sLastAccountType");
                ((ControlManager)ControlManager).LastAccountType = sLastAccountType;
                // Comparing a bool? with true treats null as not current, so rows without the flag
                // never change the current account or server.
                if (bCurrent == true)
                {
                    ((ControlManager)ControlManager).CurrentAccountType = sAccountType;
                    ((ControlManager)ControlManager).CurrentServer = sServerName;
                }
                // Rows with a null or empty account type still update the last and current account
                // type above but never enter the map or list.
                if (sAccountType != null && !sAccountType.Equals(""))
                {
                    // Only the first row seen for an account type is kept; later duplicates
                    // neither replace the cluster nor add a second list entry, so list and map
                    // stay in step.
                    if (!clientClusterMap.ContainsKey(sAccountType))
                    {
                        // The (int) cast throws InvalidOperationException when nBranchCode is
                        // null, which aborts the whole fetch partway, leaving earlier account
                        // types already added.
                        clientClusterMap[sAccountType] = new ClientCluster((int)nBranchCode, sAgentLoginID, sClientLoginID, sServerName);
                        accountTypeList.Add(sAccountType);
                    }
                }
            }
        }

    }
}
