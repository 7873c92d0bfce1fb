using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using belriNo;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.OblaNor.AccounsSummary;
using Lanvibex.OblaNor.TelerikGrid;
using Lanvibex.Util;
using jaldaNia;
using velveVan.FEModule;
using WeifenLuo.WinFormsUI.Docking;
using Telerik.WinControls.UI;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Account
{
    /// <summary>
    /// The account summary of the logged-in client: balance, deposits and withdrawals, P/L,
    /// commission, interest, floating P/L and the margins, refreshed as the account, the orders
    /// and the P/L change; and a period statement for dates the user picks.
    /// </summary>
    public class FXAccountSummaryFormV2 : FXBaseForm, IFEOrderListener
    {
        private readonly FXTRadGrid grid = new FXTRadGrid();
        private readonly DateTimePicker dtFrom = new DateTimePicker();
        private readonly DateTimePicker dtTo = new DateTimePicker();
        private readonly FXConfirmButton btnStatement = new FXConfirmButton();
        /// <summary>
        /// A Windows Forms timer, so Tick and the refresh it runs come on the UI thread every 3
        /// seconds, whether or not any order event arrives.
        /// </summary>
        private readonly Timer refreshTimer = new Timer { Interval = 3000 };

        public FXAccountSummaryFormV2()
        {
            Text = RS.T("Account Summary");
            ClientSize = new Size(420, 520);

            grid.AllowAddNewRow = false;
            grid.ShowGroupPanel = false;
            grid.Dock = DockStyle.Fill;
            TelerikGridHelper.PreparePositionDataGrid(grid, new[]
            {
                new FXGridColumn(new GridViewDataColumn("Title") { HeaderText = RS.T("Item") }),
                new FXGridColumn(new GridViewDataColumn("Value") { HeaderText = RS.T("Amount") }, true),
            }, false);

            FlowLayoutPanel panelStatement = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, Padding = new Padding(4) };
            dtFrom.Format = dtTo.Format = DateTimePickerFormat.Short;
            dtFrom.Width = dtTo.Width = 100;
            // The default range uses the server's trade date when it is known and the local date
            // otherwise. It covers the seven days up to that date.
            DateTime today = FEModule.FEControlManager != null && FEModule.FEControlManager.ServerTradeDate.HasValue ? FEModule.FEControlManager.ServerTradeDate.Value.Date : DateTime.Today;
            dtFrom.Value = today.AddDays(-7);
            dtTo.Value = today;
            btnStatement.Text = RS.T("Period Statement");
            btnStatement.AutoSize = true;
            // Only the date parts are passed, so the time of day held in the pickers never affects
            // the period.
            btnStatement.Click += (sender, e) => ShowPeriodStatement(dtFrom.Value.Date, dtTo.Value.Date);
            panelStatement.Controls.AddRange(new Control[]
            {
                new FXLabel { Text = RS.T("From"), AutoSize = true, Margin = new Padding(3, 7, 3, 3) }, dtFrom,
                new FXLabel { Text = RS.T("To"), AutoSize = true, Margin = new Padding(3, 7, 3, 3) }, dtTo, btnStatement,
            });

            // The Fill grid is added before the bottom panel. WinForms docks the last-added
            // control first, so the panel takes its strip and the grid fills what is left.
            // Swapped, the grid would be laid out first and cover the panel's area.
            Controls.Add(grid);
            Controls.Add(panelStatement);
            refreshTimer.Tick += (sender, e) => RefreshSummary();
        }

        private static string ClientCode
        {
            // Null when no user is logged in. GetSummary then returns an empty list.
            get { return FEModule.User == null ? null : FEModule.User.sUserCode; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (FEModule.FEControlManager != null)
            {
                FEModule.FEControlManager.AddOrderListener(this);
            }
            RefreshSummary();
            refreshTimer.Start();
        }

        protected override void OnClosed(EventArgs e)
        {
            // The timer stops before the base close runs, so no later tick rebinds the grid of a
            // closed form.
            refreshTimer.Stop();
            if (FEModule.FEControlManager != null)
            {
                FEModule.FEControlManager.RemoveOrderListener(this);
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// The rows of the summary, from the client's account and the current floating P/L and
        /// margin; empty before the account has arrived.
        /// </summary>
        public List<FXAccountSummaryData> GetSummary()
        {
            List<FXAccountSummaryData> list = new List<FXAccountSummaryData>();
            FEControlManager manager = FEModule.FEControlManager;
            FXClientAccount account = manager == null || ClientCode == null ? null : manager.GetClientAccount(ClientCode);
            if (account == null)
            {
                return list;
            }

            FXBranchCurrency currency = manager.BranchCurrency;
            string symbol = currency == null ? "" : currency.sSymbol;
            int nDecimal = currency == null ? 2 : currency.nCalcDecimal;
            Func<decimal?, string> money = value => DecimalHelper.ToCurrencyFormat(symbol, value, nDecimal, true);

            // The manager's live figures take priority. The account's stored values are used only
            // when the live call returns null.
            decimal? floatingPL = manager.GetClientTotalFPL(ClientCode) ?? account.numFloatingPL;
            decimal? necessaryMargin = manager.GetNecessaryMargin(ClientCode) ?? account.numNM;
            // A null floating P/L counts as 0, but a null balance makes equity null. For example,
            // a balance of 10,000 and a floating P/L of -250 give 9,750.
            decimal? equity = account.numBalance + (floatingPL ?? 0);
            string marginPercentage = RS.T("N/A");
            // A positive necessary margin is required, which also rules out dividing by zero;
            // otherwise the row reads N/A. For example, 9,750 over 1,500 gives 650, rounded to a
            // whole percent.
            if (necessaryMargin.HasValue && necessaryMargin.Value > 0 && equity.HasValue)
            {
                marginPercentage = DecimalHelper.ToPercentageFormat(DecimalHelper.RoundDecimal(equity.Value / necessaryMargin.Value * 100, 0, default(DecimalHelper.FXDecimalRoundingMode)), 0, true);
            }

            list.Add(new FXAccountSummaryData(RS.T("Account No."), account.sClientCode));
            list.Add(new FXAccountSummaryData(RS.T("Account Name"), account.sFirstName + " " + account.sLastName));
            list.Add(new FXAccountSummaryData(RS.T("CurrencyBase"), currency == null ? "" : currency.sDescription));
            list.Add(new FXAccountSummaryData(RS.T("Previous Balance"), money(account.numPreBalance)));
            list.Add(new FXAccountSummaryData(RS.T("Margin Deposit"), money(account.numMarginDeposit)));
            list.Add(new FXAccountSummaryData(RS.T("Margin Withdrawal"), money(account.numMarginWithdrawal)));
            list.Add(new FXAccountSummaryData(RS.T("Profit/Loss"), money(account.numPL)));
            list.Add(new FXAccountSummaryData(RS.T("Commission"), money(account.numCommission)));
            list.Add(new FXAccountSummaryData(RS.T("Interest"), money(account.numInterest)));
            list.Add(new FXAccountSummaryData(RS.T("Balance"), money(account.numBalance)));
            list.Add(new FXAccountSummaryData(RS.T("Floating P/L"), money(floatingPL)));
            list.Add(new FXAccountSummaryData(RS.T("Effective Margin"), money(equity)));
            list.Add(new FXAccountSummaryData(RS.T("Necessary Margin"), money(necessaryMargin)));
            // Lifted subtraction, so the result is null if either side is null. With the figures
            // above, 9,750 - 1,500 gives 8,250.
            list.Add(new FXAccountSummaryData(RS.T("Variation Margin"), money(equity - necessaryMargin)));
            list.Add(new FXAccountSummaryData(RS.T("Margin Percentage"), marginPercentage));
            return list;
        }

        private void RefreshSummary()
        {
            try
            {
                grid.DataSource = GetSummary();
            }
            catch (Exception ex)
            {
                // When GetSummary throws, DataSource is not reassigned. The grid keeps its last
                // rows and the timer keeps running.
                Logger.Log(EventLogLevel.Warning, "Account summary refresh failed", ex);
            }
        }

        /// <summary>
        /// Opens the period statement of the client for the dates, beside this window.
        /// </summary>
        public FXBaseForm ShowPeriodStatement(DateTime from, DateTime to)
        {
            DateTime? tradeDate = FEModule.FEControlManager.ServerTradeDate;
            // This is true only when both ends of the range equal the server's trade date.
            bool isCurrentTradeDate = tradeDate.HasValue && DateTimeHelper.IsSameDate(from, tradeDate.Value) && DateTimeHelper.IsSameDate(to, tradeDate.Value);
            FXAccountPeriodStmtFormV2 form = new FXAccountPeriodStmtFormV2(ClientCode, from, to, isCurrentTradeDate);
            if (DockPanel != null)
            {
                form.Show(DockPanel, DockState.Document);
            }
            else
            {
                form.Show();
            }
            return form;
        }

        #region IFEOrderListener

        public void OrderListChanged()
        {
            // BeginInvoke queues the refresh on the UI thread whatever thread raises the event. It
            // needs a window handle, so before the handle exists or after disposal the event is
            // dropped and the next timer tick catches up.
            if (IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(new Action(RefreshSummary));
            }
        }

        /// <summary>
        /// P/L changes trigger no refresh here. The floating P/L row updates on the next timer
        /// tick.
        /// </summary>
        public void OrderPLChanged()
        {
        }

        #endregion
    }
}
