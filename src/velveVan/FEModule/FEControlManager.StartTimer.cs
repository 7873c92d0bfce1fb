/*
 * Reinitialises client trading state: it stops P/L calculation and client update polling, discards
 * the P/L manager, reloads settings, orders and consolidation data, then reports activation. The
 * background timer thread starts only on the first successful pass. Any exception is logged and
 * returns false.
 */
using System;
using velveVan.Trade;
using velveVan.Trade.Listener;
using teldaRex;
using belriNo;
using belriNo.Abstractmodel;
using RS = Localization.Localizer;
using jaldaNia;
using System.Threading;
using System.Threading.Tasks;

namespace velveVan.FEModule
{
    public partial class FEControlManager : FEClientUpdateListener, ClientUpdateListener
    {
        private async Task<bool> StartTimer()
        {
            try
            {
                StopPLCalculateManager();

                // The flag stays true through every awaited refresh and is cleared only after
                // NotifyClientActivated.
                m_bSuspendClientUpdatePolling = true;
                if (IsClientPolling)
                    StopClientUpdatePolling();

                if (m_plManager != null)
                {
                    m_plManager.Stop();
                    m_plManager = null;
                }

                await RefreshAllSetting(false);
                await RefreshOrderList();
                // The range spans seven days back from the server trade date, so day 10 gives days
                // 3 to 10.
                m_controlManager.CloseOrderRange = new DateTime[] { ServerTradeDate.Value.AddDays(-7), ServerTradeDate.Value };
                await RefreshHistoricalConsolidateList();
                await ProcessConsolidateOrder();

                NotifyClientActivated();
                m_bSuspendClientUpdatePolling = false;

                // On later calls the thread already exists, so only the refresh runs.
                if (this.timerThread != null)
                    return true;


                ThreadStart st = new ThreadStart(this.StartTimerSecondThread);
                this.timerThread = new Thread(st);
                this.timerThread.Start();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                Logger.Log(EventLogLevel.ERROR, ex.Message, ex);
                return false;
            }

            return true;
        }
    }
}
