/*
 * Forwards fund transfers and option DNT plan queries to worker classes, handing each the
 * manager's ControlManager. A transfer awaits the worker's result code, then asks ControlManager
 * to check for a client update before returning that code.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

using velveVan.Trade;
using zalleVan;
using teldaRex;
using teldaRex.Rec;

namespace velveVan
{
    #region Classes
    public partial class RequestManager
    {
        #region Request Methods

        public async Task<int> Transfer(bool bAgent, string sClientCode,int nBranchCode, string sLinkedAccountType,decimal numWithdraw,bool blockUntilOrdersUpdate=false)
        {
            int nResult;
            nResult = await AccountWorker.AskAgentClientFundInternalTransfer(this.ControlManager, bAgent, sClientCode, nBranchCode, sLinkedAccountType, numWithdraw);
            // Runs only after the transfer has completed; blockUntilOrdersUpdate is passed through
            // unchanged.
            ControlManager.ForceCheckClientUpdate(blockUntilOrdersUpdate); //refresh client
            return nResult;
        }

        public async Task<NResultSet> GetOptionDNTPlanList(int nMarketCode)
        {
            return await OptionWorker.GetOptionDNTPlanList(this.ControlManager,nMarketCode);
        }

        /// <summary>
        /// Same pass-through as the plan list, keyed by plan ID instead of market code.
        /// </summary>
        public async Task<NResultSet> GetOptionDNTPlanReturnRateList(int nPlanID)
        {
            return await OptionWorker.GetOptionDNTPlanReturnRateList(this.ControlManager, nPlanID);
        }
        #endregion


    }
    #endregion
}
