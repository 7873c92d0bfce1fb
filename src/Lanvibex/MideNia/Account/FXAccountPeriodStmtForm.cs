/*
 * Shows one client account's statement for a date range, built on the daily statement form it
 * derives from. The full constructor stores the range, fills the header labels and prepares the
 * grids. It then starts three async loads without waiting for them: open positions, closed
 * (liquidation) positions and the period account balance, so they can finish in any order. The two
 * position loads split records into three lists by order type and option type and bind each list
 * only to a grid that is visible. The balance load passes its first record to
 * UpdateAccountSummary, which derives balance, effective margin, variation margin and margin
 * percentage through null-propagating sums, then hands the rows to PrepareSummary. Failed replies
 * and exceptions are logged, not shown to the user.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using jaldaNia;
using RS = Localization.Localizer;
using velveVan;
using teldaRex.Rec;
using belriNo;
using velveVan.FEModule;
using velveVan.Trade;
using Lanvibex.MideNia.Position;
using Dapfor.Net.Ui;
using Lanvibex.OblaNor.Position;
using Lanvibex.OblaNor.AccounsSummary;

namespace Lanvibex.MideNia.Account
{
    /// <summary>
    /// The grids, labels, isCurrentTradeDate, PrepareDataGrid, UpdateGridSize, listSummaryData and
    /// PrepareSummary are not declared in this class, which is not partial, so they are inherited
    /// from FXAccountDailyStmtForm.
    /// </summary>
    class FXAccountPeriodStmtForm : FXAccountDailyStmtForm
    {
        #region variables
        /// <summary>
        /// The range is set only by the full constructor. UpdateAccountSummary reads it to work out
        /// isSameDate and to build the Trading Date row. With only the parameterless constructor,
        /// both fields keep DateTime's default value.
        /// </summary>
        DateTime dtFrom;
        DateTime dtTo;
        #endregion

        #region AccountPeriodStmtForm

        /// <summary>
        /// The full constructor chains here first, so the caption is replaced with the result of
        /// RS.T applied to its current value before any labels are filled.
        /// </summary>
        public FXAccountPeriodStmtForm()
        {
            Text = RS.T(Text);
        }

        /// <summary>
        /// The constructor returns while the three requests are still pending; each refresh method
        /// binds its own grid or summary when its response arrives.
        /// </summary>
        public FXAccountPeriodStmtForm(string client, DateTime fromDate, DateTime toDate, bool isCurrentTradeDate)
            : this()
        {
            // This is stored on the inherited field before anything else runs, because it is read
            // further down to pick the price column header.
            this.isCurrentTradeDate = isCurrentTradeDate;
            dtFrom = fromDate;
            dtTo = toDate;
            // Both ends use the server's client date format; the Trading Date summary row later
            // formats them again in the same way.
            string fromDateStr = DateTimeHelper.Format(fromDate, ServerProperties.Instance.ClientDateFormat);
            string toDateStr = DateTimeHelper.Format(toDate, ServerProperties.Instance.ClientDateFormat);

            lblAccont.Text = RS.T("Account No.");
            lblTradeDate.Text = RS.T("Trade Date");
            lblTradeDateValue.Text = fromDateStr + " - " + toDateStr;
            lblAccountValue.Text = client;

            // The grids are prepared before the loads start. Their DataSource is assigned only
            // after each await returns.
            PrepareDataGrid();
            // These async void calls are not awaited, and each one catches and logs its own
            // exceptions, so a failed request never reaches the constructor's caller.
            RefreshOpenedPosGrid(client, fromDate, toDate);
            RefreshClosedPosGrid(client, fromDate, toDate);
            RefreshAccountSummary(client, fromDate, toDate);

            // In FX mode the numMarketPrice column is renamed according to whether the statement
            // is for the current trade date. This runs right after the loads start, before any
            // response comes back.
            if (ServerProperties.Instance.IsFXMode)
            {
                if (isCurrentTradeDate)
                {
                    // In the chained assignment, Name is set first and the same text is then
                    // copied to Description, so both match.
                    gridOpen.Headers[0]["numMarketPrice"].Description = gridOpen.Headers[0]["numMarketPrice"].Name = RS.T("Market Price");
                    RS.T("Market Price");
                }
                else
                {
                    gridOpen.Headers[0]["numMarketPrice"].Description = gridOpen.Headers[0]["numMarketPrice"].Name = RS.T("Closing Price");
                }
            }
        }

        /// <summary>
        /// Fetches consolidated open positions for the client and range, then fills the three
        /// open-position grids. Because the method is async void, every failure has to be handled
        /// inside it.
        /// </summary>
        private async void RefreshOpenedPosGrid(string client, DateTime from, DateTime to)
        {
            try
            {
                FXResponse response = await FEModule.TradeManager.GetConsolidatePeriodOpenPositionRecord(client, from, to);
                // The form may be closed while the request is pending. Returning here means
                // nothing gets bound to a disposed form.
                if (IsDisposed) return;

                // On a non-success reply the grids keep whatever they already showed, and only an
                // error is logged.
                if (response.Reply == WorkerConstant.SUCCESS_CODE)
                {
                    var lstDay = new List<FXOrderConsolidateItem>();
                    var lstWeek = new List<FXOrderConsolidateItem>();
                    var lstMonth = new List<FXOrderConsolidateItem>();
                    // If ObjResponse is not an NResultSet, the cast throws and the catch below
                    // logs the failure.
                    NResultSet rst = (NResultSet)response.ObjResponse;
                    while (rst.Next())
                    {
                        FXOrderConsolidate orderRecord = new FXOrderConsolidate(rst.Rec());
                        FXOrderConsolidateItem item = new FXOrderConsolidateItem(orderRecord, 0);

                        // The list names do not describe their contents. Non-option orders go to
                        // lstDay, options with nOptionType 11 go to lstWeek, and all other options
                        // go to lstMonth. For example, an option with nOptionType 3 ends up in
                        // gridGenOptionOpen.
                        if (orderRecord.nOrderType != ModelConst.FOREX_ORDER_TYPE_OPTION)
                        {
                            lstDay.Add(item);
                        }
                        else if (orderRecord.nOptionType == 11)
                        {
                            lstWeek.Add(item);
                        }
                        else
                        {
                            lstMonth.Add(item);
                        }
                    }

                    // All three lists are built anyway, but a hidden grid is skipped and keeps its
                    // earlier source. An empty list binds an empty grid, and UpdateGridSize then
                    // resizes it.
                    if (gridOpen.Visible)
                    {
                        gridOpen.DataSource = lstDay;
                        UpdateGridSize(gridOpen);
                    }
                    if (gridPRIOpen.Visible)
                    {
                        gridPRIOpen.DataSource = lstWeek;
                        UpdateGridSize(gridPRIOpen);
                    }
                    if (gridGenOptionOpen.Visible)
                    {
                        gridGenOptionOpen.DataSource = lstMonth;
                        UpdateGridSize(gridGenOptionOpen);
                    }
                }
                else
                {
                    Logger.Log(EventLogLevel.Error, "Account period statement get Open Positions failed");
                }
            }
            catch (Exception)
            {
                // Parse, cast and binding errors all land here. The same message is logged as for
                // a failed reply, and the exception itself is not recorded.
                Logger.Log(EventLogLevel.Error, "Account period statement get Open Positions failed");
            }
        }

        /// <summary>
        /// Follows the same steps as RefreshOpenedPosGrid, but for liquidation records. It uses
        /// FXOrderConsolidateHistorical and FXHistoryConsolidateItem and fills gridClose,
        /// gridPRIClosed and gridGenOptionClose.
        /// </summary>
        private async void RefreshClosedPosGrid(string client, DateTime from, DateTime to)
        {
            try
            {
                FXResponse response = await FEModule.TradeManager.GetConsolidatePeriodLiquidationRecord(client, from, to);
                // This disposal check after the await plays the same role as in the open-position
                // load.
                if (IsDisposed) return;

                if (response.Reply == WorkerConstant.SUCCESS_CODE)
                {
                    var lstDay = new List<FXHistoryConsolidateItem>();
                    var lstWeek = new List<FXHistoryConsolidateItem>();
                    var lstMonth = new List<FXHistoryConsolidateItem>();
                    NResultSet rst = (NResultSet)response.ObjResponse;
                    while (rst.Next())
                    {
                        FXOrderConsolidateHistorical orderRecord = new FXOrderConsolidateHistorical(rst.Rec());
                        FXHistoryConsolidateItem item = new FXHistoryConsolidateItem(orderRecord, 0);
                        
                        // The split rule matches the open-position load: non-options go to
                        // gridClose, option type 11 goes to gridPRIClosed, and other options go to
                        // gridGenOptionClose.
                        if (orderRecord.nOrderType != ModelConst.FOREX_ORDER_TYPE_OPTION)
                        {
                            lstDay.Add(item);
                        }
                        else if (orderRecord.nOptionType == 11)
                        {
                            lstWeek.Add(item);
                        }
                        else
                        {
                            lstMonth.Add(item);
                        }
                    }
                    
                    // As with the open grids, only visible grids are bound and resized.
                    if (gridClose.Visible)
                    {
                        gridClose.DataSource = lstDay;
                        UpdateGridSize(gridClose);
                    }
                    if (gridPRIClosed.Visible)
                    {
                        gridPRIClosed.DataSource = lstWeek;
                        UpdateGridSize(gridPRIClosed);
                    }
                    if (gridGenOptionClose.Visible)
                    {
                        gridGenOptionClose.DataSource = lstMonth;
                        UpdateGridSize(gridGenOptionClose);
                    }
                }
                else
                {
                    Logger.Log(EventLogLevel.Error, "Account period statement get closed Positions failed");
                }
            }
            catch (Exception)
            {
                // Any exception is logged with the failed-reply message, and no exception detail
                // is kept.
                Logger.Log(EventLogLevel.Error, "Account period statement get closed Positions failed");
            }
        }

        /// <summary>
        /// Requests the period balance and passes the result set to UpdateAccountSummary, which
        /// builds and shows the summary rows.
        /// </summary>
        private async void RefreshAccountSummary(string client, DateTime from, DateTime to)
        {
            // With a null client no request is sent, PrepareSummary is never called, and the
            // summary area is left untouched.
            if (client == null) return;

            try
            {
                FXResponse response = await FEModule.TradeManager.GetPeriodAccountBalance(client, from, to);
                // This check keeps UpdateAccountSummary and PrepareSummary from running on a
                // closed form.
                if (IsDisposed) return;

                if (response.Reply == WorkerConstant.SUCCESS_CODE)
                {
                    NResultSet rst = (NResultSet)response.ObjResponse;

                    // UpdateAccountSummary has its own try block. Anything it throws before that
                    // block, and anything PrepareSummary throws at its end, comes back to the
                    // catch below.
                    UpdateAccountSummary(rst);
                }
                else
                {
                    Logger.Log(EventLogLevel.Error, "Account period statement update Account Balance Failed");
                }
            }
            catch
            {
                // The bare catch takes every exception and logs it without detail.
                Logger.Log(EventLogLevel.Error, "Account period statement update Account Balance Failed");
            }
        }

        /// <summary>
        /// Uses only the first record of the result set. The rows built so far are always handed to
        /// PrepareSummary, so a null or empty set gives an empty summary, and an exception part-way
        /// through gives only the rows added before it.
        /// </summary>
        private void UpdateAccountSummary(NResultSet rst)
        {
            int negativeOne = -1;
            int hundred = 100;
            // This is true only when both ends of the range fall on the server trade date. In that
            // case interest stays out of the balance and the interest and custodian fee rows are
            // hidden. It is computed outside the try block, so a failure here skips
            // PrepareSummary.
            bool isSameDate = DateTimeHelper.IsSameDate(dtFrom, FEModule.FEControlManager.ServerTradeDate.Value)
                && DateTimeHelper.IsSameDate(dtTo, FEModule.FEControlManager.ServerTradeDate.Value);
            var summaryList = new List<FXAccountSummaryData>();
            try
            {
                // The values are nullable so that a missing input makes every total derived from
                // it null instead of zero. ToCurrencyFormat receives those nulls as they are.
                decimal? NecessaryMarginValue = null;
                decimal? BalanceValue = null;
                decimal? EffectiveMarginValue = null;
                decimal? VariationMarginValue = null;
                decimal? CommissionValue = null;
                decimal? ClientCommValue = null;
                decimal? AgentCommValue = null;
                decimal? InterestValue = null;
                decimal? CustodianFeeValue = null;
                decimal? PreviousBalanceValue = null;
                decimal? MarginDepositValue = null;
                decimal? MarginWithdrawalValue = null;
                decimal? BOEValue = null;
                decimal? DividendValue = null;
                decimal? EFPPledgeValue = null;
                decimal? EFPKeepValue = null;
                decimal? PerformanceFees = null;
                decimal? AdjustmentValue = null;
                decimal? PremiumValue = null;
                decimal? lockAmountValue = null;
                decimal? floatingLockValue = null;
                decimal? openOptionValue = null;
                decimal? OptLongFloatingPLValue = null;
                decimal? OptShortBinaryFloatingPLValue = null;
                decimal? OptShortBinaryPayoutValue = null;
                decimal? FloatingPLValue = null;
                decimal? ProfitLossValue = null;
                string name;

                if (rst != null)
                {
                    // Only one record is read. Any further rows in the set are ignored.
                    if (rst.Next())
                    {
                        NRecord nr = rst.Rec();

                        // The name is the first and last name joined by a single space.
                        name = nr.GetStringValueByTag("sFirstName") + " " + nr.GetStringValueByTag("sLastName");
                        AdjustmentValue = nr.GetDecimalValueByTag("numAdjustment");
                        // The three commission figures have their sign flipped. A stored 20
                        // becomes -20, which both the Commission row and the balance sum use. Only
                        // ClientCommValue and AgentCommValue enter the balance; CommissionValue is
                        // only displayed.
                        CommissionValue = negativeOne * nr.GetDecimalValueByTag(("numCommission"));
                        ClientCommValue = nr.GetDecimalValueByTag("numClientCommission") * negativeOne;
                        AgentCommValue = nr.GetDecimalValueByTag("numAgentCommission") * negativeOne;
                        InterestValue = nr.GetDecimalValueByTag("numInterest");
                        CustodianFeeValue = nr.GetDecimalValueByTag("numCustodianFee");
                        PreviousBalanceValue = nr.GetDecimalValueByTag("numPreviousBalance");
                        MarginDepositValue = nr.GetDecimalValueByTag("numDeposit");
                        MarginWithdrawalValue = nr.GetDecimalValueByTag("nuMWithdrawal");
                        NecessaryMarginValue = nr.GetDecimalValueByTag("numNecessaryMargin");
                        BOEValue = nr.GetDecimalValueByTag("numBOE");
                        // An absent or null dividend, EFP pledge, performance fee, premium or lock
                        // amount defaults to 0.00, so it never turns a sum null. EFPKeepValue gets
                        // no default and stays null, but it is only displayed and never summed.
                        DividendValue = nr.ContainsTag("numDividend")
                            && nr.GetDecimalValueByTag("numDividend") != null
                            ? nr.GetDecimalValueByTag("numDividend") : 0.00M;
                        EFPPledgeValue = nr.ContainsTag("numEFPPledge")
                            && nr.GetDecimalValueByTag("numEFPPledge") != null
                            ? nr.GetDecimalValueByTag("numEFPPledge") : 0.00M;
                        if (nr.ContainsTag("numEFPKeep"))
                        {
                            if (nr.GetDecimalValueByTag("numEFPKeep") != null)
                            {
                                EFPKeepValue = nr.GetDecimalValueByTag("numEFPKeep");
                            }
                        }
                        PerformanceFees = nr.ContainsTag("numPerformanceFees")
                            && nr.GetDecimalValueByTag("numPerformanceFees") != null
                            ? nr.GetDecimalValueByTag("numPerformanceFees") : 0.00M;
                        PremiumValue = nr.ContainsTag("numPremium")
                            && nr.GetDecimalValueByTag("numPremium") != null
                            ? nr.GetDecimalValueByTag("numPremium") : 0.00M;
                        lockAmountValue = nr.ContainsTag("numLockAmount")
                            && nr.GetDecimalValueByTag("numLockAmount") != null
                            ? nr.GetDecimalValueByTag("numLockAmount") : 0.00M;
                        OptLongFloatingPLValue = nr.GetDecimalValueByTag("numOptLongFloatingPL");
                        OptShortBinaryPayoutValue = nr.GetDecimalValueByTag("numOptShortBinaryPayout");
                        // openOptionValue is the long floating P/L plus the short binary payout.
                        // floatingLockValue adds the short binary floating P/L to that. If any
                        // part is null the result is null, and it is later subtracted from
                        // effective margin.
                        openOptionValue = OptLongFloatingPLValue != null && OptShortBinaryPayoutValue != null
                            ? OptLongFloatingPLValue + OptShortBinaryPayoutValue : null;
                        OptShortBinaryFloatingPLValue = nr.GetDecimalValueByTag("numOptShortBinaryFloatingPL");
                        floatingLockValue = openOptionValue != null && OptShortBinaryFloatingPLValue != null
                            ? openOptionValue + OptShortBinaryFloatingPLValue : null;
                        nr.GetDecimalValueByTag("numOptPremium");
                        ProfitLossValue = nr.GetDecimalValueByTag("numPL");
                        decimal? totalDeposit = null;
                        // Balance is previous balance + deposit - withdrawal + P/L + client
                        // commission + agent commission + BOE + dividend + adjustment +
                        // performance fees, and any null input makes it null. Example: 10000 +
                        // 2000 - 500 + 300 - 20 - 5 + 0 + 0 + 0 + 0 = 11775.
                        totalDeposit = PreviousBalanceValue != null && MarginDepositValue != null ? PreviousBalanceValue + MarginDepositValue : null;
                        totalDeposit = totalDeposit != null && MarginWithdrawalValue != null ? totalDeposit - MarginWithdrawalValue : null;
                        totalDeposit = totalDeposit != null && ProfitLossValue != null ? totalDeposit + ProfitLossValue : null;
                        totalDeposit = totalDeposit != null && ClientCommValue != null ? totalDeposit + ClientCommValue : null;
                        totalDeposit = totalDeposit != null && AgentCommValue != null ? totalDeposit + AgentCommValue : null;
                        totalDeposit = totalDeposit != null && BOEValue != null ? totalDeposit + BOEValue : null;
                        totalDeposit = totalDeposit != null && DividendValue != null ? totalDeposit + DividendValue : null;
                        totalDeposit = totalDeposit != null && AdjustmentValue != null ? totalDeposit + AdjustmentValue : null;
                        totalDeposit = totalDeposit != null && PerformanceFees != null ? totalDeposit + PerformanceFees : null;
                        BalanceValue = totalDeposit;
                        // Interest is added to the balance only for a range that is not just the
                        // trade date. For example, 11775 + 15 = 11790.
                        if (!isSameDate)
                        {
                            BalanceValue = BalanceValue != null && InterestValue != null ? BalanceValue + InterestValue : null;
                        }
                        // The custodian fee is folded into InterestValue after the balance is
                        // final, so it changes the interest row but not the balance. Moving this
                        // above the interest addition would also change the balance.
                        if (ServerProperties.Instance.IsCustodianFeeShow)
                        {
                            InterestValue = InterestValue != null && CustodianFeeValue != null ? InterestValue + CustodianFeeValue : null;
                        }
                        FloatingPLValue = nr.GetDecimalValueByTag("numFloatingPL");
                        // If numFloatingPL is null, floatingPl stays null, so Effective Margin and
                        // the values derived from it below are null.
                        decimal? floatingPl = FloatingPLValue;
                        // Effective margin is balance + floating P/L + EFP pledge - lock amount -
                        // floating lock. Example: 11790 + 250 + 0 - 0 - 40 = 12000.
                        totalDeposit = BalanceValue != null && floatingPl != null ? BalanceValue + floatingPl : null;
                        totalDeposit = totalDeposit != null && EFPPledgeValue != null ? totalDeposit + EFPPledgeValue : null;
                        totalDeposit = totalDeposit != null && lockAmountValue != null ? totalDeposit - lockAmountValue : null;
                        totalDeposit = totalDeposit != null && floatingLockValue != null ? totalDeposit - floatingLockValue : null;
                        EffectiveMarginValue = totalDeposit;
                        // Variation margin is effective margin minus necessary margin, for example
                        // 12000 - 1000 = 11000, and it is null if either side is null.
                        VariationMarginValue = EffectiveMarginValue != null && NecessaryMarginValue != null
                            ? EffectiveMarginValue - NecessaryMarginValue : null;
                        // The text stays "N/A" unless the percentage below is worked out.
                        string marginPercentage = RS.T("N/A");
                        if (NecessaryMarginValue != null)
                        {
                            decimal? total = NecessaryMarginValue != null && PremiumValue != null
                                ? (NecessaryMarginValue - PremiumValue) : null;
                            // The total > 0 check guards against dividing by zero or a negative
                            // base. A null total or effective margin leaves the text "N/A".
                            if (total > 0 && EffectiveMarginValue != null)
                            {
                                decimal? effectiveMargin = EffectiveMarginValue != null && PremiumValue != null
                                    ? (EffectiveMarginValue - PremiumValue) : null;
                                // Example: necessary 1000, premium 200 gives 800. Effective 12000
                                // - 200 = 11800. 11800 / 800 = 14.75, times 100 gives 1475,
                                // rounded to 0 places and shown as a percentage.
                                decimal? calcualteValue = effectiveMargin != null && total != null
                                    ? effectiveMargin / total : null;
                                decimal? MarginPercentageValue = calcualteValue != null
                                    ? (calcualteValue * hundred) : null;
                                // Inside this branch effective margin, premium and total are all
                                // non-null, so MarginPercentageValue has a value when .Value is
                                // read.
                                MarginPercentageValue = DecimalHelper.RoundDecimal(MarginPercentageValue.Value, 0);
                                marginPercentage = DecimalHelper.ToPercentageFormat(MarginPercentageValue.Value, 0);
                            }
                        }

                        // When the record lacks either tag, FieldNotFoundException sets both
                        // credit and settlement limit to 0, even if the credit read had already
                        // succeeded.
                        decimal? dCredit;
                        decimal? dSettlementLimit;
                        try
                        {
                            dCredit = nr.GetDecimalValueByTag("numCredit").Value;
                            dSettlementLimit = nr.GetDecimalValueByTag("numSettlementLimit").Value;

                        }
                        catch (FieldNotFoundException)
                        {
                            dCredit = 0;
                            dSettlementLimit = 0;
                        }

                        // Rows are added in display order. Each row is a title paired with text
                        // that has already been formatted, and ServerProperties flags decide which
                        // of the conditional rows appear.
                        summaryList.Add(new FXAccountSummaryData(RS.T("Account Name"), name));
                        summaryList.Add(new FXAccountSummaryData(RS.T("Trading Date"),
                            DateTimeHelper.Format(dtFrom, ServerProperties.Instance.ClientDateFormat) +
                            " - " + DateTimeHelper.Format(dtTo, ServerProperties.Instance.ClientDateFormat)));

                        var bCurrency = FEModule.FEControlManager.BranchCurrency;
                        summaryList.Add(new FXAccountSummaryData(RS.T("CurrencyBase"), bCurrency.sDescription));

                        // A credit branch shows a Credit row, later replaces the margin rows with
                        // Settlement Limit, and skips the EFP rows.
                        if (ServerProperties.Instance.IsCreditBranch)
                            summaryList.Add(new FXAccountSummaryData(RS.T("Credit"),
                                DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, dCredit, bCurrency.nCalcDecimal)));

                        summaryList.Add(new FXAccountSummaryData(RS.T("Previous Balance"),
                            DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, PreviousBalanceValue, bCurrency.nCalcDecimal)));
                        summaryList.Add(new FXAccountSummaryData(RS.T("Margin Deposit"),
                            DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, MarginDepositValue, bCurrency.nCalcDecimal)));
                        summaryList.Add(new FXAccountSummaryData(RS.T("Margin Withdrawal"),
                            DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, MarginWithdrawalValue, bCurrency.nCalcDecimal)));
                        summaryList.Add(new FXAccountSummaryData(RS.T("Profit/Loss"),
                            DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, ProfitLossValue, bCurrency.nCalcDecimal)));
                        // Commission can be hidden, split into client and service (agent) rows, or
                        // shown as one negated total.
                        if (!ServerProperties.Instance.IsHideCommission)
                        {
                            if (ServerProperties.Instance.IsDetailedCommission)
                            {
                                summaryList.Add(new FXAccountSummaryData(RS.T("Commission"),
                                    DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, ClientCommValue, bCurrency.nCalcDecimal)));
                                summaryList.Add(new FXAccountSummaryData(RS.T("Service Commission"),
                                    DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, AgentCommValue, bCurrency.nCalcDecimal)));
                            }
                            else
                            {
                                summaryList.Add(new FXAccountSummaryData(RS.T("Commission"),
                                    DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, CommissionValue, bCurrency.nCalcDecimal)));
                            }
                        }
                        // The interest row appears only under the same multi-date condition that
                        // adds interest into the balance. IsInterestSwap picks the swap variant of
                        // the label, and within each variant the CFD wording takes precedence over
                        // the rollover wording.
                        if (!isSameDate)
                        {
                            var interestValue = "";
                            if (ServerProperties.Instance.IsInterestSwap)
                            {
                                if (ServerProperties.Instance.IsCFDInterestWording)
                                {
                                    interestValue = RS.T("CFD-Interest swap");
                                }
                                else if (ServerProperties.Instance.IsRolloverChange)
                                {
                                    interestValue = RS.T("Rollover Charge-Interest swap");
                                }
                                else
                                {
                                    interestValue = RS.T("Interest swap");
                                }
                            }
                            else
                            {
                                if (ServerProperties.Instance.IsCFDInterestWording)
                                {
                                    interestValue = RS.T("CFD-Interest");
                                }
                                else if (ServerProperties.Instance.IsRolloverChange)
                                {
                                    interestValue = RS.T("Rollover Charge-Interest");
                                }
                                else
                                {
                                    interestValue = RS.T("Interest");
                                }
                            }
                            summaryList.Add(new FXAccountSummaryData(interestValue,
                                DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, InterestValue, bCurrency.nCalcDecimal)));
                        }
                        // The fee is shown with its sign flipped. When this flag is set, the
                        // interest row above already includes the fee without the flip.
                        if (ServerProperties.Instance.IsCustodianFeeShow && !isSameDate)
                            summaryList.Add(new FXAccountSummaryData(RS.T("Custodian Fee"),
                                DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, CustodianFeeValue * negativeOne, bCurrency.nCalcDecimal)));
                        // The BOE, Dividend and Performance Fees rows each depend only on their
                        // own display flag. Their values enter the balance whether or not the row
                        // is shown.
                        if (ServerProperties.Instance.IsShowBOE)
                            summaryList.Add(new FXAccountSummaryData(RS.T("BOE"),
                                DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, BOEValue, bCurrency.nCalcDecimal)));
                        if (ServerProperties.Instance.IsShowDividend)
                            summaryList.Add(new FXAccountSummaryData(RS.T("Dividend"),
                                DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, DividendValue, bCurrency.nCalcDecimal)));
                        if (ServerProperties.Instance.IsShowPerformanceFees)
                            summaryList.Add(new FXAccountSummaryData(RS.T("Performance Fees"), DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, PerformanceFees, bCurrency.nCalcDecimal)));
                        summaryList.Add(new FXAccountSummaryData(RS.T("Adjustment"),
                            DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, AdjustmentValue, bCurrency.nCalcDecimal)));
                        summaryList.Add(new FXAccountSummaryData(RS.T("Balance"),
                            DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, BalanceValue, bCurrency.nCalcDecimal)));
                        // Lock Amount and Floating Lock Amount rows appear only in their modes,
                        // but both amounts are subtracted from effective margin in every mode.
                        if (ServerProperties.Instance.IsPRIMode)
                            summaryList.Add(new FXAccountSummaryData(RS.T("Lock Amount"),
                                DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, lockAmountValue, bCurrency.nCalcDecimal)));
                        summaryList.Add(new FXAccountSummaryData(RS.T("Floating P/L"),
                            DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, FloatingPLValue, bCurrency.nCalcDecimal)));
                        if (ServerProperties.Instance.IsGenOptionMode)
                            summaryList.Add(new FXAccountSummaryData(RS.T("Floating Lock Amount"),
                                DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, floatingLockValue, bCurrency.nCalcDecimal)));

                        // Both EFP rows need a non-credit branch and IsShowEFP. EFP Pledge shows
                        // 0.00 when the tag is missing, while EFP Keep is passed through as null.
                        if (!ServerProperties.Instance.IsCreditBranch)
                        {
                            if (ServerProperties.Instance.IsShowEFP)
                                summaryList.Add(new FXAccountSummaryData(RS.T("EFP Pledge"), DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, EFPPledgeValue, bCurrency.nCalcDecimal)));
                            if (ServerProperties.Instance.IsShowEFP)
                                summaryList.Add(new FXAccountSummaryData(RS.T("EFP Keep"), DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, EFPKeepValue, bCurrency.nCalcDecimal)));
                        }
                        summaryList.Add(new FXAccountSummaryData(RS.T("Effective Margin"),
                            DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, EffectiveMarginValue, bCurrency.nCalcDecimal)));

                        // Non-credit branches end with Necessary Margin, Variation Margin and the
                        // percentage text. Credit branches end with Settlement Limit instead.
                        if (!ServerProperties.Instance.IsCreditBranch)
                        {
                            var marginRequirementTitle = RS.T("Necessary Margin");
                            summaryList.Add(new FXAccountSummaryData(marginRequirementTitle,
                                DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, NecessaryMarginValue, bCurrency.nCalcDecimal)));
                            summaryList.Add(new FXAccountSummaryData(RS.T("Variation Margin"),
                                DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, VariationMarginValue, bCurrency.nCalcDecimal)));
                            summaryList.Add(new FXAccountSummaryData(RS.T("Margin Percentage"), marginPercentage));
                        }
                        else
                            summaryList.Add(new FXAccountSummaryData(RS.T("Settlement Limit"),
                               DecimalHelper.ToCurrencyFormat(bCurrency.sSymbol, dSettlementLimit, bCurrency.nCalcDecimal)));
                    }
                }
            }
            catch (Exception err)
            {
                // A failure is logged as a warning with the exception. Execution then continues,
                // so the rows added before the failure are still stored and shown.
                Logger.Log(EventLogLevel.Warning, "Err in refreshAccountBalance - summaryList ", err);
            }
            // The list is stored in the inherited field before PrepareSummary renders it.
            listSummaryData = summaryList;
            PrepareSummary(summaryList);
        }

        #endregion AccountPeriodStmtForm

        /// <summary>
        /// Gives both inherited grids the same colour pair for even and odd rows and shows
        /// expansion buttons only on rows that have children. BeginInit/EndInit and
        /// SuspendLayout/ResumeLayout bracket the changes so they take effect together. The form is
        /// sized 847 by 600 with a minimum of 863 by 38.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.gridOpen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridClose)).BeginInit();
            this.SuspendLayout();
            // 
            // gridOpen
            // 
            this.gridOpen.Appearance.EvenRows = new Dapfor.Net.Ui.Appearance(System.Drawing.Color.Orange, System.Drawing.Color.Purple);
            this.gridOpen.Appearance.OddRows = new Dapfor.Net.Ui.Appearance(System.Drawing.Color.Orange, System.Drawing.Color.Purple);
            this.gridOpen.Hierarchy.ButtonBehaviour = Dapfor.Net.Ui.ExpansionButtonBehaviour.DisplayForHasChildren;
            // 
            // gridClose
            // 
            this.gridClose.Appearance.EvenRows = new Dapfor.Net.Ui.Appearance(System.Drawing.Color.Orange, System.Drawing.Color.Purple);
            this.gridClose.Appearance.OddRows = new Dapfor.Net.Ui.Appearance(System.Drawing.Color.Orange, System.Drawing.Color.Purple);
            this.gridClose.Hierarchy.ButtonBehaviour = Dapfor.Net.Ui.ExpansionButtonBehaviour.DisplayForHasChildren;
            // 
            // FXAccountPeriodStmtForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(847, 600);
            this.ForeColor = System.Drawing.Color.Orange;
            this.MinimumSize = new System.Drawing.Size(863, 38);
            this.Name = "FXAccountPeriodStmtForm";
            ((System.ComponentModel.ISupportInitialize)(this.gridOpen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridClose)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
