/*
 * Shows one client's account statement for a date range in a window built on the daily statement
 * form. The constructor stores the range, fills the header labels and grids, then starts three
 * independent asynchronous loads: open positions, liquidated positions and the period balance.
 * Each load awaits the trade manager and stops if the form was disposed meanwhile. On a success
 * reply, the two position loads split their rows into non-option orders, options of option type 11
 * and other options, and fill the matching grids. The balance load hands its first record to the
 * summary builder, which derives balance and margin figures and emits label/value rows chosen by
 * server settings.
 */
using Lanvibex.OblaNor.Position;
using velveVan;
using velveVan.FEModule;
using velveVan.Trade;
using teldaRex.Rec;
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Telerik.WinControls.Data;
using AccounsSummary = Lanvibex.OblaNor.AccounsSummary;

namespace Lanvibex.MideNia.Account
{
    /// <summary>
    /// FXAccountPeriodStmtForm, use to enquiry account daily balance for FX,period balance
    /// </summary>
    class FXAccountPeriodStmtFormV2 : FXAccountDailyStmtFormV2
    {

        /// <summary>
        /// The requested range, kept for the summary builder, which compares it with the server
        /// trade date and prints it as the trading date row; the constructor sets it before any
        /// load starts.
        /// </summary>
        private DateTime dtFrom;
        private DateTime dtTo;

        

        /// <summary>
        /// Localizes the inherited window title; the parameterised constructor chains here first,
        /// so the title is translated before anything else is set.
        /// </summary>
        public FXAccountPeriodStmtFormV2()
        {
            this.Text = Localization.Localizer.T(this.Text);
        }
        /// <summary>
        /// Order matters here: the range fields and the trade-date flag must be stored, and the
        /// grids prepared, before the three loads start, because their continuations read those
        /// fields and bind to those grids.
        /// </summary>
        public FXAccountPeriodStmtFormV2(string client, DateTime fromDate, DateTime toDate, bool isCurrentTradeDate)
            :this()
        {
          
            // Stored in the inherited flag and used below only to pick the price column header;
            // the summary derives its own flag from the dates instead.
            this.isCurrentTradeDate = isCurrentTradeDate;
            this.dtFrom = fromDate;
            this.dtTo = toDate;

            // Both ends use the server's client date format, so the header reads as "from - to" in
            // the same format as the summary's trading date row.
            string sFrom = DateTimeHelper.Format(fromDate, ServerProperties.Instance.ClientDateFormat);
            string sTo = DateTimeHelper.Format(toDate, ServerProperties.Instance.ClientDateFormat);
            this.lblAccont.Text = Localization.Localizer.T("Account No.");
            this.lblTradeDate.Text = Localization.Localizer.T("Trade Date");

            this.lblTradeDateValue.Text = sFrom + " - " + sTo;
            this.lblAccountValue.Text = client;

            // Must run before the loads, since their continuations assign data sources to these
            // grids.
            PrepareDataGrid();
            
            // These are async void calls: each runs up to its first await and returns, so the
            // constructor finishes before any data arrives, and the three results may land in any
            // order. Each call catches and logs its own errors.
            RefreshOpenedPosGrid(client, fromDate, toDate);
            RefreshClosedPosGrid(client, fromDate, toDate);
            RefreshAccountSummary(client, fromDate, toDate);

            // The price column header is changed only in FX mode; otherwise it keeps whatever the
            // base form set.
            if (ServerProperties.Instance.IsFXMode)
            {
                if(this.isCurrentTradeDate)
                {
                    // A range that is the current trade date shows live prices, so the column is
                    // labelled as market price.
                    this.gridOpen.Columns["numMarketPrice"].HeaderText = Localization.Localizer.T("Market Price");

                }
                else
                {
                    // Any other range is labelled with the closing price text.
                    this.gridOpen.Columns["numMarketPrice"].HeaderText = Localization.Localizer.T("Closing Price");
                }
            }
        }//End constructor


       

        /// <summary>
        /// Fetches the consolidated open positions for the range and distributes them over the
        /// three open-position grids. On a failed reply or any exception it only logs a warning,
        /// and the grids keep their previous contents.
        /// </summary>
        private async void RefreshOpenedPosGrid(string client, DateTime from, DateTime to)
        {
            try
            {
                FXResponse rspn = await FEModule.TradeManager.GetConsolidatePeriodOpenPositionRecord(client, from, to);

                // The user may close the window while the request is pending; returning here keeps
                // the continuation from touching controls of a disposed form.
                if (this.IsDisposed)
                {
                    return;
                }

                // Any reply code other than success skips binding and logs a warning, with no
                // detail from the reply.
                if (rspn.Reply == WorkerConstant.SUCCESS_CODE)
                {
                    List<FXOrderConsolidateItem> openFXPositionList = new List<FXOrderConsolidateItem>();
                    List<FXOrderConsolidateItem> openGenOptionOpenList = new List<FXOrderConsolidateItem>();
                    List<FXOrderConsolidateItem> openPRIItemPosList = new List<FXOrderConsolidateItem>();

                    // The payload is cast to a result set; a payload of another type throws, and
                    // the catch below logs it as the same failure.
                    NResultSet setPosition = (NResultSet)rspn.ObjResponse;
                    while (setPosition.Next())
                    {
                        FXOrderConsolidate posItem = new FXOrderConsolidate(setPosition.Rec());
                        // Each record is wrapped for the grid with a second argument of 0; the
                        // same wrapping is used for every row whatever list it ends up in.
                        FXOrderConsolidateItem item = new FXOrderConsolidateItem(posItem, 0);

                        // Example: a record whose order type is not option goes to the FX list; an
                        // option with option type 11 goes to the PRI list; an option with option
                        // type 3 falls through to the general option list.
                        if (posItem.nOrderType != ModelConst.FOREX_ORDER_TYPE_OPTION)
                        {
                            openFXPositionList.Add(item);
                        }
                        else if (posItem.nOptionType == 11)
                        {
                            openPRIItemPosList.Add(item);
                        }
                        else
                        {
                            openGenOptionOpenList.Add(item);
                        }
                    }

                    // All three lists are always built, but each is bound only to a grid that is
                    // currently visible; a hidden grid keeps its old data source. The size is
                    // updated after binding so it reflects the new rows.
                    if (this.gridOpen.Visible)
                    {
                        this.gridOpen.DataSource = openFXPositionList;
                        UpdateGridSize(this.gridOpen);
                    }
                    if (this.gridPRIOpen.Visible)
                    {
                        this.gridPRIOpen.DataSource = openPRIItemPosList;
                        UpdateGridSize(this.gridPRIOpen);
                    }
                    if(this.gridGenOptionOpen.Visible)
                    {
                        this.gridGenOptionOpen.DataSource = openGenOptionOpenList;
                        UpdateGridSize(this.gridGenOptionOpen);
                    }
                    
                }
                else
                {
                    Logger.Log(EventLogLevel.Warning, "Account period statement get Open Positions failed", null);
                }
            }
            catch (Exception)
            {
                // Catches everything, including network and cast errors, and logs the same message
                // as a failed reply; the exception itself is not passed to the log.
                Logger.Log(EventLogLevel.Warning, "Account period statement get Open Positions failed", null);
            }
        }//End RefreshOpenedPosGrid

        /// <summary>
        /// Same flow as the open-position load, but for the liquidation records of the range,
        /// filling the three closed-position grids.
        /// </summary>
        private async void RefreshClosedPosGrid(string client, DateTime from, DateTime to)
        {
            try
            {
                // Awaits the liquidation records for the client over the whole period, not a
                // single day.
                FXResponse rspn = await FEModule.TradeManager.GetConsolidatePeriodLiquidationRecord(client, from, to);

                // Same disposal guard as the open-position load, for a window closed while this
                // request is pending.
                if (this.IsDisposed)
                {
                    return;
                }

                if (rspn.Reply == WorkerConstant.SUCCESS_CODE)
                {
                    List<FXHistoryConsolidateItem> closedPosition = new List<FXHistoryConsolidateItem>();
                    List<FXHistoryConsolidateItem> closedGenOptionOpen = new List<FXHistoryConsolidateItem>();
                    List<FXHistoryConsolidateItem> closedPRIItemPos = new List<FXHistoryConsolidateItem>();

                    NResultSet setHistory = (NResultSet)rspn.ObjResponse;
                    while (setHistory.Next())
                    {
                        // Each liquidation record is parsed into a historical consolidate item
                        // before being wrapped for the grid with 0.
                        FXOrderConsolidateHistorical liquidate = new FXOrderConsolidateHistorical(setHistory.Rec());
                        FXHistoryConsolidateItem item = new FXHistoryConsolidateItem(liquidate, 0);

                        // Split rule matches the open side: non-option orders, options of type 11,
                        // then all other options.
                        if (liquidate.nOrderType != ModelConst.FOREX_ORDER_TYPE_OPTION)
                        {
                            closedPosition.Add(item);
                        }
                        else if (liquidate.nOptionType == 11)
                        {
                            closedPRIItemPos.Add(item);
                        }
                        else
                        {
                            closedGenOptionOpen.Add(item);
                        }
                    }

                    // As with open positions, only visible grids are bound and resized.
                    if (this.gridClose.Visible)
                    {
                        this.gridClose.DataSource = closedPosition;
                        UpdateGridSize(this.gridClose);
                    }
                    if (this.gridPRIClosed.Visible)
                    {
                        this.gridPRIClosed.DataSource = closedPRIItemPos;
                        UpdateGridSize(this.gridPRIClosed);
                    }
                    if(this.gridGenOptionClose.Visible)
                    {
                        this.gridGenOptionClose.DataSource = closedGenOptionOpen;
                        UpdateGridSize(this.gridGenOptionClose);
                    }
                }
                else
                {

                    // A non-success reply leaves all three closed grids untouched.
                    Logger.Log(EventLogLevel.Warning, "Account period statement get closed Positions failed", null);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged without its detail, with the same message as a failed
                // reply.
                Logger.Log(EventLogLevel.Warning, "Account period statement get closed Positions failed", null);
            }
        }//end: RefreshClosedPosGird

        /// <summary>
        /// Requests the balance figures for the period and passes them to the summary builder. A
        /// null client returns before any request, leaving the summary as it was.
        /// </summary>
        private async void RefreshAccountSummary(string client, DateTime from, DateTime to)
        {
            if (client == null)
                return;

            try
            {
                FXResponse rspn = await FEModule.TradeManager.GetPeriodAccountBalance(client, from, to);
                // Checked after the await, as in the other loads, so a closed window is not
                // updated.
                if (this.IsDisposed)
                {
                    return;
                }
                // Only a success reply reaches the summary builder; a failure leaves the summary
                // untouched.
                if (rspn.Reply == WorkerConstant.SUCCESS_CODE)
                {
                    NResultSet rset = (NResultSet)rspn.ObjResponse;
                    UpdateAccountSummary(rset);
                }
                else
                {
                    Logger.Log(EventLogLevel.Warning, "Account period statement update Account Balance Failed", null);
                }

            }
            catch
            {
                Logger.Log(EventLogLevel.Warning, "Account period statement update Account Balance Failed", null);
            }
        }

        /// <summary>
        /// Builds the summary rows from the first record of the result set and hands them to the
        /// base form. The nullable decimals follow C# lifted arithmetic: any null operand makes a
        /// sum null, and a null value is then passed on to the currency formatter.
        /// </summary>
        private void UpdateAccountSummary(NResultSet rst)
        {
            // -1 flips the sign of commissions and the custodian fee so they reduce the balance;
            // 100 turns the margin ratio into a percentage.
            int nTempNumber = -1;
            int nTempNumber2 = 100;

            // True only when both ends of the range equal the server trade date. Example: a
            // one-day range on today's trade date gives true; yesterday to today gives false. When
            // true, interest is left out of the balance and the interest and custodian rows are
            // hidden.
            bool isCurrentTradeDate = DateTimeHelper.IsSameDate(dtFrom, FEModule.FEControlManager.ServerTradeDate.Value) &&
                            DateTimeHelper.IsSameDate(dtTo, FEModule.FEControlManager.ServerTradeDate.Value);

            // Rows are appended in display order. Because it is assigned after the catch, rows
            // added before an exception are still shown.
            List<AccounsSummary.FXAccountSummaryData> summaryList = new List<AccounsSummary.FXAccountSummaryData>();
            try
            {
                //to make sure record is been reset
                decimal? equityCashMargin = default(decimal?);
                decimal? effectiveMargin = default(decimal?);
                decimal? iMarginPercentage = default(decimal?);
                decimal? lossableMargin = default(decimal?);

                decimal? dCurrentGSTRate = default(decimal?);
                decimal? dBalance = default(decimal?);
                decimal? dDeposit = default(decimal?);
                decimal? dWithdraw = default(decimal?);
                decimal? dClientCommission = default(decimal?);
                decimal? dAgentCommission = default(decimal?);
                decimal? dGroupPR = default(decimal?);
                decimal? dCustodianFee = default(decimal?);
                decimal? dFloatingPL = default(decimal?);
                decimal? dAdjustment = default(decimal?);
                decimal? dNecessary = default(decimal?);
                decimal? dBOE = default(decimal?);
                decimal? dDividend = default(decimal?);
                decimal? dEFPPledge = default(decimal?);
                decimal? dEFPKeep = default(decimal?);
                decimal? dPerformanceFees = default(decimal?);
                decimal? dPremium = default(decimal?);
                decimal? dLockAmount = default(decimal?);
                decimal? dFloatingLockAmount = default(decimal?);
                decimal? dTotalPL = default(decimal?);
                decimal? dLossableMargin = default(decimal?);
                decimal? dSettlementLimit = default(decimal?);
                string sAccountName = null;

                // Only the first record is read. With a null or empty set no rows are added and an
                // empty list is shown.
                if (rst != null && rst.Next())
                {
                    NRecord rec = rst.Rec();
                    // The name is the first and last name joined by a space.
                    sAccountName = rec.GetStringValueByTag("sFirstName") + " " + rec.GetStringValueByTag("sLastName");

                    dAdjustment = rec.GetDecimalValueByTag("numAdjustment");

                    // The combined commission, negated, and shown only as the single commission
                    // row when detailed commission is off.
                    dCurrentGSTRate = nTempNumber * rec.GetDecimalValueByTag("numCommission");

                    // Example: a stored client commission of 12.50 becomes -12.50, so adding it to
                    // the balance subtracts it.
                    dClientCommission = rec.GetDecimalValueByTag("numClientCommission") * nTempNumber;
                    dAgentCommission = rec.GetDecimalValueByTag("numAgentCommission") * nTempNumber;
                    dGroupPR = rec.GetDecimalValueByTag("numInterest");
                    dCustodianFee = rec.GetDecimalValueByTag("numCustodianFee");
                    dBalance = rec.GetDecimalValueByTag("numPreviousBalance");
                    dDeposit = rec.GetDecimalValueByTag("numDeposit");
                    dWithdraw = rec.GetDecimalValueByTag("nuMWithdrawal");
                    dNecessary = rec.GetDecimalValueByTag("numNecessaryMargin");
                    dBOE = rec.GetDecimalValueByTag("numBOE");
                    // These optional tags default to 0.00 when absent or null so they cannot turn
                    // the sums null; EFP keep has no default and stays null in that case.
                    dDividend = (rec.ContainsTag("numDividend") && (rec.GetDecimalValueByTag("numDividend") != null)) ? rec.GetDecimalValueByTag("numDividend") : 0.00m;
                    dEFPPledge = (rec.ContainsTag("numEFPPledge") && rec.GetDecimalValueByTag("numEFPPledge") != null) ? rec.GetDecimalValueByTag("numEFPPledge") : 0.00m;
                    if (rec.ContainsTag("numEFPKeep") && rec.GetDecimalValueByTag("numEFPKeep") != null)
                    {
                        dEFPKeep = rec.GetDecimalValueByTag("numEFPKeep");
                    }
                    dPerformanceFees = (rec.ContainsTag("numPerformanceFees") && rec.GetDecimalValueByTag("numPerformanceFees") != null) ? rec.GetDecimalValueByTag("numPerformanceFees") : 0.00m;
                    dPremium = (rec.ContainsTag("numPremium") && rec.GetDecimalValueByTag("numPremium") != null) ? rec.GetDecimalValueByTag("numPremium") : 0.00m;
                    dLockAmount = (rec.ContainsTag("numLockAmount") && rec.GetDecimalValueByTag("numLockAmount") != null) ? rec.GetDecimalValueByTag("numLockAmount") : 0.00m;
                    // The sum of three option tags; if any one is null, the whole amount is null.
                    dFloatingLockAmount = rec.GetDecimalValueByTag("numOptLongFloatingPL") + rec.GetDecimalValueByTag("numOptShortBinaryPayout") + rec.GetDecimalValueByTag("numOptShortBinaryFloatingPL");
                    rec.GetDecimalValueByTag("numOptPremium");
                    dTotalPL = rec.GetDecimalValueByTag("numPL");

                    // Example: previous balance 10,000 + deposit 2,000 - withdrawal 500 + P/L 300
                    // + client commission -20 + agent commission -5, with BOE, dividend,
                    // adjustment and fees at 0, gives 11,775. A null in any term makes the balance
                    // null.
                    equityCashMargin = dBalance + dDeposit - dWithdraw + dTotalPL + dClientCommission + dAgentCommission + dBOE + dDividend + dAdjustment + dPerformanceFees;
                    // Interest is added to the balance only when the range is not exactly the
                    // current trade date.
                    if (!isCurrentTradeDate)
                    {
                        equityCashMargin = equityCashMargin + dGroupPR;
                    }

                    // This runs after the balance is computed, so the custodian fee is added only
                    // to the displayed interest amount, not to the balance.
                    if (ServerProperties.Instance.IsCustodianFeeShow)
                    {
                        dGroupPR = dGroupPR + dCustodianFee;
                    }

                    // A null tag leaves the floating P/L null, and so the effective margin too.
                    dFloatingPL = rec.GetDecimalValueByTag("numFloatingPL");
                    // Continuing the example: 11,775 + floating P/L 150 + EFP pledge 0 - lock 0 -
                    // floating lock 0 gives 11,925.
                    effectiveMargin = equityCashMargin + dFloatingPL + dEFPPledge - dLockAmount - dFloatingLockAmount;
                    // Shown as the variation margin. Example: 11,925 - necessary margin 4,000 =
                    // 7,925.
                    lossableMargin = effectiveMargin - dNecessary;
                    string sMarginPercentage = Localization.Localizer.T("N/A");
                    // A percentage is computed only when the necessary margin less the premium is
                    // positive, which prevents division by zero. Otherwise, or with no effective
                    // margin, the text stays "N/A".
                    if ((dNecessary != null) && ((dNecessary - dPremium) > 0M) && effectiveMargin != null)
                    {
                        // Example: (11,925 - 0) / (4,000 - 0) * 100 = 298.125, rounded to 0
                        // decimals with the default rounding mode to 298, then formatted as a
                        // percentage.
                        iMarginPercentage = (((effectiveMargin - dPremium) / (dNecessary - dPremium)) * nTempNumber2);
                        iMarginPercentage = DecimalHelper.RoundDecimal(iMarginPercentage.Value, 0, default(DecimalHelper.FXDecimalRoundingMode));
                        sMarginPercentage = DecimalHelper.ToPercentageFormat(iMarginPercentage.Value, 0, true);
                    }

                    // Both values are read in one block. If either tag raises field-not-found,
                    // both are set to zero, even if the credit was already read.
                    try
                    {
                        dLossableMargin = rec.GetDecimalValueByTag("numCredit").Value;
                        dSettlementLimit = rec.GetDecimalValueByTag("numSettlementLimit").Value;
                    }
                    catch (FieldNotFoundException)
                    {
                        dLossableMargin = 0;    //$ credit
                        dSettlementLimit = 0;
                    }

                    // The trading date row repeats the range in the client date format used in the
                    // header.
                    summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Account Name"), sAccountName));
                    summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Trading Date"), DateTimeHelper.Format(dtFrom, ServerProperties.Instance.ClientDateFormat)
                                                                                                       + " - " + DateTimeHelper.Format(dtTo, ServerProperties.Instance.ClientDateFormat)));

                    // Every amount below is formatted with this branch currency's symbol and
                    // calculation decimals.
                    FXBranchCurrency baseCurrency = FEModule.FEControlManager.BranchCurrency;
                    summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("CurrencyBase"), baseCurrency.sDescription));
                    // Credit branches show a credit row here, and at the end a settlement limit
                    // row replaces the margin rows.
                    if (ServerProperties.Instance.IsCreditBranch)
                    {
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Credit"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dLossableMargin, baseCurrency.nCalcDecimal, true)));
                    }
                    summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Previous Balance"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dBalance, baseCurrency.nCalcDecimal, true)));

                    summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Margin Deposit"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dDeposit, baseCurrency.nCalcDecimal, true)));
                    summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Margin Withdrawal"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dWithdraw, baseCurrency.nCalcDecimal, true)));
                    summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Profit/Loss"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dTotalPL, baseCurrency.nCalcDecimal, true)));
                    // Three outcomes: no commission rows, two detailed rows (client and service),
                    // or one combined row from the negated commission tag.
                    if (!ServerProperties.Instance.IsHideCommission)
                    {
                        string strCommission = Localization.Localizer.T("Commission");
                        if (ServerProperties.Instance.IsDetailedCommission)
                        {
                            summaryList.Add(new AccounsSummary.FXAccountSummaryData(strCommission, DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dClientCommission, baseCurrency.nCalcDecimal, true)));
                            summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Service Commission"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dAgentCommission, baseCurrency.nCalcDecimal, true)));
                        }
                        else
                        {
                            summaryList.Add(new AccounsSummary.FXAccountSummaryData(strCommission, DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dCurrentGSTRate, baseCurrency.nCalcDecimal, true)));
                        }//End: ServerProperties.Instance.IsDetailedCommission

                    }//End: ServerProperties.Instance.IsHideCommission

                    // The interest label depends on two settings. Swap mode picks the swap
                    // wordings, and CFD wording takes precedence over rollover wording. Example:
                    // swap on with both wordings off gives "Interest swap". The amount includes
                    // the custodian fee when that fee is shown.
                    if (!isCurrentTradeDate)
                    {
                        string strInterest = "";
                        //interest type
                        if (ServerProperties.Instance.IsInterestSwap)
                        {
                            if (ServerProperties.Instance.IsCFDInterestWording)
                            {
                                strInterest = Localization.Localizer.T("CFD-Interest swap");
                            }
                            else if (ServerProperties.Instance.IsRolloverChange)
                            {
                                strInterest = Localization.Localizer.T("Rollover Charge-Interest swap");
                            }
                            else
                            {
                                strInterest = Localization.Localizer.T("Interest swap");
                            }

                        }
                        else
                        {
                            if (ServerProperties.Instance.IsCFDInterestWording)
                            {
                                strInterest = Localization.Localizer.T("CFD-Interest");
                            }
                            else if (ServerProperties.Instance.IsRolloverChange)
                            {
                                strInterest = Localization.Localizer.T("Rollover Charge-Interest");
                            }
                            else
                            {
                                strInterest = Localization.Localizer.T("Interest");
                            }

                        }
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(strInterest, DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dGroupPR, baseCurrency.nCalcDecimal, true)));
                    }//End: isCurrentTradeDate

                    // The fee is negated for display. Example: a stored 8 shows as -8. Like
                    // interest, it appears only for ranges other than the current trade date.
                    if (ServerProperties.Instance.IsCustodianFeeShow && !isCurrentTradeDate)
                    {
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Custodian Fee"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dCustodianFee * nTempNumber, baseCurrency.nCalcDecimal, true)));
                    }

                    if (ServerProperties.Instance.IsShowBOE)
                    {
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("BOE"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dBOE, baseCurrency.nCalcDecimal, true)));
                    }
                    if (ServerProperties.Instance.IsShowDividend)
                    {
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Dividend"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dDividend, baseCurrency.nCalcDecimal, true)));
                    }
                    if (ServerProperties.Instance.IsShowPerformanceFees)
                    {
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Performance Fees"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dPerformanceFees, baseCurrency.nCalcDecimal, true)));
                    }
                    summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Adjustment"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dAdjustment, baseCurrency.nCalcDecimal, true)));
                    // Shows the derived balance, which may differ from the stored previous balance
                    // by all the movements above.
                    summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Balance"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, equityCashMargin, baseCurrency.nCalcDecimal, true)));

                    // The lock amount row appears only in PRI mode, though the lock amount is
                    // always subtracted from the effective margin.
                    if (ServerProperties.Instance.IsPRIMode)
                    {
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Lock Amount"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dLockAmount, baseCurrency.nCalcDecimal, true)));
                    }
                    summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Floating P/L"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dFloatingPL, baseCurrency.nCalcDecimal, true)));
                    if (ServerProperties.Instance.IsGenOptionMode)
                    {
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Floating Lock Amount"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dFloatingLockAmount, baseCurrency.nCalcDecimal, true)));
                    }

                    // The EFP rows need a non-credit branch and the EFP setting; both rows use the
                    // same check.
                    if (!ServerProperties.Instance.IsCreditBranch)
                    {
                        if (ServerProperties.Instance.IsShowEFP)
                        {
                            summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("EFP Pledge"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dEFPPledge, baseCurrency.nCalcDecimal, true)));
                        }
                        if (ServerProperties.Instance.IsShowEFP)
                        {
                            summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("EFP Keep"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dEFPKeep, baseCurrency.nCalcDecimal, true)));
                        }
                    }

                    summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Effective Margin"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, effectiveMargin, baseCurrency.nCalcDecimal, true)));
                 
                    // Non-credit branches get necessary margin, variation margin and percentage;
                    // credit branches get only the settlement limit.
                    if (!ServerProperties.Instance.IsCreditBranch)
                    {
                        string sNecessaryMarginText = Localization.Localizer.T("Necessary Margin");
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(sNecessaryMarginText, DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dNecessary, baseCurrency.nCalcDecimal, true)));
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Variation Margin"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, lossableMargin, baseCurrency.nCalcDecimal, true)));
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Margin Percentage"), sMarginPercentage));
                    }
                    else
                    {
                        summaryList.Add(new AccounsSummary.FXAccountSummaryData(Localization.Localizer.T("Settlement Limit"), DecimalHelper.ToCurrencyFormat(baseCurrency.sSymbol, dSettlementLimit, baseCurrency.nCalcDecimal, true)));
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Logged at error level with the exception attached; rows added before the failure
                // are kept.
                Logger.Log(EventLogLevel.Error, "Err in refreshAccountBalance - summaryList ", ex);
            }
            // Runs whether or not the record was read or an error occurred, so the stored list and
            // the display always reflect this call's result.
            this.listSummaryData = summaryList;
            PrepareSummary(summaryList);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.gridOpen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridClose)).BeginInit();
            this.SuspendLayout();
            this.gridOpen.HideGroupIndentColumn();
            this.gridClose.HideGroupIndentColumn();
            // 
            // FXAccountPeriodStmtFormV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(847, 600);
            this.ForeColor = System.Drawing.Color.Orange;
            this.MinimumSize = new System.Drawing.Size(863, 38);
            this.Name = "FXAccountPeriodStmtFormV2";
            ((System.ComponentModel.ISupportInitialize)(this.gridOpen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridClose)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion


    }

}
