using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using belriNo;
using jaldaNia;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.MideNia.Main;
using Lanvibex.MideNia.Tickets.ReplyTickets;
using Lanvibex.OblaNor.Quote;
using Lanvibex.OblaNor.TelerikGrid;
using Lanvibex.Preference;
using Lanvibex.Util;
using QuoteClient;
using Telerik.WinControls.UI;
using velveVan;
using velveVan.FEModule;
using velveVan.Trade;
using velveVan.Trade.Listener;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Tickets
{
    /// <summary>
    /// The order ticket: a product, a side and a size, opened at market (within a maximum
    /// deviation from the quote) or as a limit order of one of the product's limit types at a
    /// price; the server's reply is shown as its reply table.
    /// </summary>
    public class FXOrderOpenCombineTicketV2 : FXBaseForm, QuoteListener
    {
        private const string MARKET = "Market";

        private readonly ComboBox cboProduct = new ComboBox();
        private readonly FXLabel lblBid = new FXLabel();
        private readonly FXLabel lblAsk = new FXLabel();
        private readonly RadioButton rdoBuy = new RadioButton();
        private readonly RadioButton rdoSell = new RadioButton();
        private readonly NumericUpDown numLot = new NumericUpDown();
        private readonly ComboBox cboOrderType = new ComboBox();
        private readonly NumericUpDown numPrice = new NumericUpDown();
        private readonly NumericUpDown numMaxDev = new NumericUpDown();
        private readonly FXConfirmButton btnSubmit = new FXConfirmButton();
        private readonly FXTRadGrid gridReply = new FXTRadGrid();

        private List<FXClientProductParam> products = new List<FXClientProductParam>();
        private FXOrderParam orderParam;
        private FXProductQuote quote;

        public FXOrderOpenCombineTicketV2()
        {
            Text = RS.T("Open Order");
            IsSupportMultiOpen = true;
            ClientSize = new Size(460, 400);

            TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(8) };
            cboProduct.DropDownStyle = cboOrderType.DropDownStyle = ComboBoxStyle.DropDownList;
            FlowLayoutPanel quotePanel = new FlowLayoutPanel { AutoSize = true };
            lblBid.AutoSize = lblAsk.AutoSize = true;
            quotePanel.Controls.AddRange(new Control[] { lblBid, lblAsk });
            FlowLayoutPanel sidePanel = new FlowLayoutPanel { AutoSize = true };
            rdoBuy.Text = RS.T("Buy");
            rdoSell.Text = RS.T("Sell");
            rdoBuy.AutoSize = rdoSell.AutoSize = true;
            rdoBuy.Checked = true;
            sidePanel.Controls.AddRange(new Control[] { rdoBuy, rdoSell });
            numPrice.Maximum = 1000000;
            numMaxDev.Maximum = 1000;
            numLot.Width = numPrice.Width = numMaxDev.Width = cboProduct.Width = cboOrderType.Width = 160;
            btnSubmit.Text = RS.T("Place Order");
            btnSubmit.AutoSize = true;

            AddRow(panel, "Product", cboProduct);
            AddRow(panel, "Price", quotePanel);
            AddRow(panel, "Buy/Sell", sidePanel);
            AddRow(panel, "Lot", numLot);
            AddRow(panel, "Order Type", cboOrderType);
            AddRow(panel, "Limit Price", numPrice);
            AddRow(panel, "Max Deviation (pips)", numMaxDev);
            panel.Controls.Add(new Label());
            panel.Controls.Add(btnSubmit);

            gridReply.AllowAddNewRow = false;
            gridReply.ShowGroupPanel = false;
            gridReply.Dock = DockStyle.Fill;
            Controls.Add(gridReply);
            Controls.Add(panel);

            cboProduct.SelectedIndexChanged += (sender, e) => OnProductChanged();
            cboOrderType.SelectedIndexChanged += (sender, e) => OnOrderTypeChanged();
            rdoBuy.CheckedChanged += (sender, e) => OnOrderTypeChanged();
            btnSubmit.Click += async (sender, e) => await Submit();

            FXUserInfo user = FEModule.User;
            if (FEModule.FEControlManager != null && user != null)
            {
                // The list holds only the user's own visible and tradable products, sorted by
                // nSort, where a missing nSort counts as 0.
                products = FEModule.FEControlManager.GetProductParamList()
                    .Where(p => p.sClientCode == user.sUserCode && p.nVisibility != 0 && p.nTradability != 0).OrderBy(p => p.nSort ?? 0).ToList();
                // Items are added in the same order as products, because SelectedProduct reads
                // products at the combo box index.
                cboProduct.Items.AddRange(products.Select(p => (object)p.sDescription).ToArray());
                if (products.Count > 0)
                {
                    // Selecting the first product runs OnProductChanged, which sets orderParam and
                    // quote; OrderType and Submit need both.
                    cboProduct.SelectedIndex = 0;
                }
            }
        }

        private static void AddRow(TableLayoutPanel panel, string title, Control control)
        {
            panel.Controls.Add(new FXLabel { Text = RS.T(title), AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
            panel.Controls.Add(control);
        }

        public OrderSide Side
        {
            get { return rdoBuy.Checked ? OrderSide.BUY : OrderSide.SELL; }
            // Setting one button from the other keeps exactly one side checked.
            set { rdoBuy.Checked = value == OrderSide.BUY; rdoSell.Checked = !rdoBuy.Checked; }
        }

        public decimal Lot
        {
            get { return numLot.Value; }
            set { numLot.Value = value; }
        }

        public decimal LimitPrice
        {
            get { return numPrice.Value; }
            set { numPrice.Value = value; }
        }

        /// <summary>
        /// Market, or one of the product's limit order types (FXOrderType's numbers).
        /// </summary>
        public int? OrderType
        {
            // Index 0 is Market and gives null; index n gives the (n-1)th entry of
            // GetLimitOrderType(true), the same list OnProductChanged adds after Market. This
            // needs orderParam, so a product must be selected.
            get { return cboOrderType.SelectedIndex <= 0 ? (int?)null : orderParam.GetLimitOrderType(true)[cboOrderType.SelectedIndex - 1]; }
            // A type missing from the list gives IndexOf -1, so the index becomes 0 and the ticket
            // falls back to Market.
            set { cboOrderType.SelectedIndex = value == null ? 0 : orderParam.GetLimitOrderType(true).IndexOf(value.Value) + 1; }
        }

        public FXClientProductParam SelectedProduct
        {
            // Null when no product is selected, for example when the user has no tradable
            // products.
            get { return cboProduct.SelectedIndex < 0 ? null : products[cboProduct.SelectedIndex]; }
        }

        /// <summary>
        /// The rows of the last reply shown.
        /// </summary>
        public IReplyTableV2 LastReply { get; private set; }

        public void SetSelectedProduct(int nMarketCode)
        {
            // An unknown market code leaves the current selection unchanged.
            int index = products.FindIndex(p => p.nMarketCode == nMarketCode);
            if (index >= 0)
            {
                cboProduct.SelectedIndex = index;
            }
        }

        private void OnProductChanged()
        {
            FXClientProductParam param = SelectedProduct;
            if (param == null)
            {
                return;
            }
            orderParam = new FXOrderParam(param.sClientCode, param.nMarketCode.Value);
            quote = new FXProductQuote(param.nMarketCode.Value, param.sDescription);
            FXMainWindowPref pref = FEPreferenceManager.MainPreference();

            // The size runs from the product's minimum trade up to its maximum in steps of its
            // trade multiple.
            numLot.DecimalPlaces = param.nDecimalTrade ?? 2;
            // Minimum is set before Maximum and Value, because NumericUpDown pulls Value into
            // range whenever a bound moves.
            numLot.Minimum = param.numMinTrade ?? 0.01m;
            numLot.Maximum = param.numMaxTrade ?? 100m;
            numLot.Increment = param.numMinTradeMultiple ?? 0.01m;
            // The default lot is clamped to the range, since setting Value outside it throws. For
            // example, with a minimum of 0.1 and a maximum of 50, a default of 100 gives 50; a
            // default of 0 or less uses 1.
            numLot.Value = Math.Min(numLot.Maximum, Math.Max(numLot.Minimum, pref.DefaultLotSize > 0 ? pref.DefaultLotSize : 1m));

            numPrice.DecimalPlaces = orderParam.Decimal;
            // One step is one unit of the last decimal place; for example, Decimal 5 gives
            // 0.00001.
            numPrice.Increment = (decimal)Math.Pow(10, -orderParam.Decimal);
            numMaxDev.Minimum = orderParam.MaxDeviationMinimumValue();
            // Maximum is never below Minimum, so the range stays valid even when the product's
            // maximum deviation is below its minimum.
            numMaxDev.Maximum = Math.Max(numMaxDev.Minimum, orderParam.MaxDeviationMaximumValue());
            numMaxDev.Value = Math.Min(numMaxDev.Maximum, Math.Max(numMaxDev.Minimum, pref.DefaultMaxDevPip));

            // The order types are rebuilt for each product. Index 0 is always Market, which the
            // OrderType mapping relies on.
            cboOrderType.Items.Clear();
            cboOrderType.Items.Add(RS.T(MARKET));
            foreach (int type in orderParam.GetLimitOrderType(true))
            {
                cboOrderType.Items.Add(RS.T(FXOrderType.GetOrderType(type).sDesc));
            }
            // Each product starts at Market, which disables the limit price and enables the
            // maximum deviation.
            cboOrderType.SelectedIndex = 0;
            ShowQuote();
        }

        /// <summary>
        /// This also runs when the side changes, because the suggested limit price depends on the
        /// side.
        /// </summary>
        private void OnOrderTypeChanged()
        {
            bool isLimit = OrderType.HasValue;
            numPrice.Enabled = isLimit;
            numMaxDev.Enabled = !isLimit;
            if (isLimit && orderParam != null)
            {
                decimal? suggested = orderParam.GetSuggestedPrice(FXOrderParam.PriceField.LimitPrice, false, true, Side.Type, quote, null);
                if (suggested.HasValue)
                {
                    // The suggestion is capped at Maximum, so a large price cannot make the Value
                    // setter throw.
                    numPrice.Value = Math.Min(numPrice.Maximum, suggested.Value);
                }
            }
        }

        private void ShowQuote()
        {
            // Before any product is selected, prices are shown with 5 decimals.
            string format = "F" + (orderParam == null ? 5 : orderParam.Decimal);
            lblBid.Text = RS.T("Bid") + " " + (quote == null || quote.Bid == null ? "-" : quote.Bid.Value.ToString(format));
            lblAsk.Text = RS.T("Ask") + " " + (quote == null || quote.Ask == null ? "-" : quote.Ask.Value.ToString(format));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The listener is registered on load and removed on close, so a closed ticket gets no
            // more quotes.
            FEModule.TradeManager.AddQuoteListener(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (FEModule.TradeManager != null)
            {
                FEModule.TradeManager.RemoveQuoteListener(this);
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// Sends the order of the ticket and shows the server's reply table; returns whether the
        /// server took it.
        /// </summary>
        public async Task<bool> Submit()
        {
            FXClientProductParam param = SelectedProduct;
            // The size must be positive and lie on the step grid counted from Minimum. For
            // example, with a minimum of 0.1 and an increment of 0.05, 0.25 gives a remainder of 0
            // and passes, while 0.27 leaves 0.02 and is rejected.
            if (param == null || numLot.Value <= 0 || (numLot.Value - numLot.Minimum) % numLot.Increment != 0)
            {
                MessageBoxHelper.ShowError(RS.T("Invalid Size"), this);
                return false;
            }

            // The finally block re-enables the button after success, an error reply or an
            // exception.
            btnSubmit.Enabled = false;
            bool success = false;
            try
            {
                string client = param.sClientCode;
                decimal size = numLot.Value;
                int? orderType = OrderType;
                FXResponse response;
                if (orderType == null)
                {
                    // The reply table shows the current quote for the side: Ask for a buy, Bid for
                    // a sell. This is null before the first quote arrives.
                    decimal? price = Side == OrderSide.BUY ? quote.Ask : quote.Bid;
                    response = await FEModule.TradeManager.OpenMarketOrder(param.sQSDescription, size, Side, client, null, -1, null, null, null, null, null, null,
                        (int)numMaxDev.Value, PriceType.LATEST_PRICE, 0);
                    // When the response carries no MarketOrderReply, one is built from the
                    // response's code and message, so the table still gets a row.
                    MarketOrderReply reply = response.ObjResponse as MarketOrderReply ?? new MarketOrderReply { Reply = response.Reply, Message = response.Message };
                    // The order counts as taken when either Reply or Result is 1.
                    success = reply.Reply == 1 || reply.Result == 1;
                    FXMarketOpenReplyTicketV2 table = new FXMarketOpenReplyTicketV2(param.nMarketCode.Value, price);
                    table.AddReplies(new[] { client }, new[] { size }, new[] { reply });
                    ShowReply(table);
                }
                else
                {
                    decimal limitPrice = numPrice.Value;
                    response = await FEModule.TradeManager.SetLimitOpen(client, param.sQSDescription, Side, size, orderType, limitPrice, null, null, null, null, null, null);
                    LimitOrderReply reply = response.ObjResponse as LimitOrderReply;
                    FXLimitOpenReplyTicketV2 table = new FXLimitOpenReplyTicketV2(Side, param.sDescription, limitPrice, null, null, null, orderType.Value, null);
                    // Without a LimitOrderReply, the table shows an error row for the client and
                    // size, and success stays false.
                    if (reply == null)
                    {
                        table.AddErrorReplies(new KeyValuePair<string, decimal>(client, size));
                    }
                    else
                    {
                        table.AddReplies(new KeyValuePair<string, decimal>(client, size), reply);
                    }
                    success = reply != null && (reply.Result == WorkerConstant.SUCCESS_CODE || reply.Reply == WorkerConstant.SUCCESS_CODE);
                    ShowReply(table);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and shown, and Submit returns false.
                Logger.Log(EventLogLevel.Warning, "Order failed", ex);
                MessageBoxHelper.ShowError(RS.T("Connection fail or server maintainance"), this);
            }
            finally
            {
                btnSubmit.Enabled = true;
            }
            return success;
        }

        private void ShowReply(IReplyTableV2 table)
        {
            LastReply = table;
            // The old table is unbound before the columns are rebuilt for the new layout.
            gridReply.DataSource = null;
            List<FXGridColumn> columns = new List<FXGridColumn>();
            for (int i = 0; i < table.Titles.Length; i++)
            {
                // The column names c0, c1, ... must match those in ToDataTable; titles and cells
                // pair by position.
                GridViewDataColumn column = new GridViewDataColumn("c" + i) { HeaderText = table.Titles[i] };
                // Appearances may be null or shorter than Titles; columns without an entry keep
                // the default alignment.
                if (table.Appearances != null && i < table.Appearances.Length && table.Appearances[i] != null)
                {
                    column.TextAlignment = table.Appearances[i].CellTextAlignment;
                }
                columns.Add(new FXGridColumn(column));
            }
            TelerikGridHelper.PreparePositionDataGrid(gridReply, columns, false);
            gridReply.DataSource = ToDataTable(table);
        }

        /// <summary>
        /// The reply table's rows as a data table, one column "c0", "c1", ... per title.
        /// </summary>
        public static DataTable ToDataTable(IReplyTableV2 table)
        {
            DataTable data = new DataTable();
            for (int i = 0; i < table.Titles.Length; i++)
            {
                data.Columns.Add("c" + i, typeof(string));
            }
            foreach (object[] row in table.Values)
            {
                // Every cell becomes text, and null becomes an empty string. A row with more
                // values than there are titles makes Rows.Add throw.
                data.Rows.Add(row.Select(v => (object)(v == null ? "" : v.ToString())).ToArray());
            }
            return data;
        }

        #region QuoteListener

        public void OnQuoteChange(Dictionary<string, QuotePriceUpdate> fullQuoteMap, List<object> updatedQuoteList, List<QuotePriceUpdate> newQuoteList)
        {
            // BeginInvoke needs a window handle, so quotes arriving before the handle exists or
            // after disposal are dropped.
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }
            // The update is posted to the window's thread without blocking the caller.
            BeginInvoke(new Action(() =>
            {
                FXClientProductParam param = SelectedProduct;
                QuotePriceUpdate update;
                // Quotes are keyed by sQSDescription, so updates for other products are ignored.
                if (param != null && quote != null && fullQuoteMap.TryGetValue(param.sQSDescription, out update))
                {
                    // The first quote (Bid still null) re-runs OnOrderTypeChanged, so a limit
                    // price can be suggested once a price exists.
                    bool isFirst = quote.Bid == null;
                    quote.Update(update);
                    ShowQuote();
                    if (isFirst)
                    {
                        OnOrderTypeChanged();
                    }
                }
            }));
        }

        /// <summary>
        /// Connection events leave the ticket unchanged.
        /// </summary>
        public void OnQuoteServerConnected() { }
        public void OnQuoteServerLost() { }
        public void OnQuoteServerResumed() { }

        #endregion
    }
}
