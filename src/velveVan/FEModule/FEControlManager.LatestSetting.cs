/*
 * Reloads cached trading data: consolidated historical orders for the control manager's
 * close-order range, and branch settings unpacked from one record into branch parameters, product
 * parameters, accounts and an agent. Each shared list is replaced under its own writer lock, and
 * the rebuild and notify calls run after that lock is released. RefreshAllSetting awaits
 * PollProgression before reloading settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using velveVan.Trade.Listener;
using velveVan.Trade;
using teldaRex.Rec;
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;

namespace velveVan.FEModule
{
    public partial class FEControlManager : FEClientUpdateListener, ClientUpdateListener
    {
        async Task RefreshHistoricalConsolidateList()
        {
            FXResponse fxObj = null;
            try
            {
                // CloseOrderRange[0] and CloseOrderRange[1] are passed as the two bounds of the
                // query.
                fxObj = await FEModule.TradeManager.GetConsolidateHistoricalOrderList(this.m_controlManager.CloseOrderRange[0], this.m_controlManager.CloseOrderRange[1]);
            }
            catch (Exception e_check)
            {
                Logger.Log(EventLogLevel.CUSTOM, "Error in RefreshHistoricalConsolidateList", e_check);
                // A failed call leaves fxObj null, so the list is kept and only the change
                // notification below runs.
                fxObj = null;
            }
            if (fxObj != null && fxObj.Reply == WorkerConstant.SUCCESS_CODE)
            {
                bool lockTaken = false;
                try
                {
                    // A timeout of -1 waits without limit for the writer lock.
                    m_orderLock.AcquireWriterLock(-1);
                    lockTaken = true;
                    this.m_closeOrderList = (List<FXOrderConsolidateHistorical>)fxObj.ObjResponse;
                }
                finally
                {
                    // lockTaken ensures ReleaseWriterLock is called only if the acquire returned.
                    if (lockTaken)
                        m_orderLock.ReleaseWriterLock();
                }
                // Runs after the lock is released, on the newly stored list.
                this.ProcessingOrderInfo(true);
            }
            // Listeners are notified whether the fetch succeeded or not.
            this.NotifyOrderListChange();
        }

        async Task RefreshAllSetting(bool switchAccount)
        {
            await this.m_controlManager.PollProgression(null);
            await this.RefreshLatestSetting(switchAccount);
        }

        public async Task RefreshLatestSetting(bool switchAccount)
        {
            bool lockTaken;
            // The returned record carries compressed byte arrays: index 0 branch setting, 1
            // product parameters, 2 accounts, 3 agent.
            NRecord branchSetting = await AccountWorker.GetLatestSettingAsync(this.m_controlManager, this.m_controlManager.SessionID, this.m_controlManager.UserInfo.bAgent, this.m_controlManager.BranchCode);
            this.m_controlManager.BranchSetting = new FXBranchSetting(ModelHelper.CompressByteToNRecord((byte[])branchSetting.GetValueByIndex(0)));
            // Must follow the BranchSetting assignment, which it rebuilds from.
            this.RebuildBranchParameter();
            lockTaken = false;
            try
            {
                this.m_productLock.AcquireWriterLock(-1);
                lockTaken = true;
                this.m_productParamList = (ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])branchSetting.GetValueByIndex(1))).Cast<FXClientProductParam>()).ToList();
            }
            finally
            {
                if (lockTaken)
                    this.m_productLock.ReleaseWriterLock();
            }
            // These rebuilds read m_productParamList, so they run after it is replaced.
            this.RebuildProductParamListLight();
            this.RebuildProductList(switchAccount);
            lockTaken = false;
            try
            {
                this.m_accountLock.AcquireWriterLock(-1);
                lockTaken = true;
                this.m_accountList = (ModelHelper.NResultSetToArrayList(ModelHelper.CompressByteToNResultSet((byte[])branchSetting.GetValueByIndex(2))).Cast<FXClientAccount>()).ToList();
                NRecord agentRecord = ModelHelper.CompressByteToNRecord((byte[])branchSetting.GetValueByIndex(3));
                // A null agent record clears m_fxAgent instead of keeping the old agent.
                this.m_fxAgent = (agentRecord != null) ? new FXAgent(agentRecord) : null;
            }
            finally
            {
                if (lockTaken)
                    this.m_accountLock.ReleaseWriterLock();
            }
            // Both the product and account lists are already replaced at this point.
            this.ChangeOrderExtraProduct();
            this.OnBranchSettingChange();
        }
    }
}
