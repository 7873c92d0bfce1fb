using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using belriNo;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.MideNia.Tickets;
using Lanvibex.OblaNor.Menu;
using Lanvibex.OblaNor.Quote;
using Lanvibex.OblaNor.TelerikGrid;
using Lanvibex.Themes;
using Lanvibex.Util;
using QuoteClient;
using Telerik.WinControls.UI;
using velveVan.FEModule;
using velveVan.Trade;
using velveVan.Trade.Listener;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Quote
{
    /// <summary>
    /// Live quotes of the client's products: bid, ask, high and low as the quote server streams
    /// them (a rise or fall colours the price), with Sell and Buy buttons that open the order
    /// ticket on the product.
    /// </summary>
    public class FXQuoteFormV2 : FXBaseForm, QuoteListener
    {
        protected readonly FXTRadGrid grid = new FXTRadGrid();
        protected readonly BindingList<FXProductQuoteItem> quotes = new BindingList<FXProductQuoteItem>();
        private readonly Dictionary<int, string> qsDescriptions = new Dictionary<int, string>();
        /// <summary>
        /// OnQuoteChange writes this field and LoadProducts reads it. Volatile lets the reader see
        /// the latest map.
        /// </summary>
        private volatile Dictionary<string, QuotePriceUpdate> lastQuoteMap;

        public FXQuoteFormV2()
        {
            Text = RS.T("Quote");
            ClientSize = new Size(520, 300);

            // Prices show with the item's decimal places in invariant culture, so 1.1 at 5 places
            // shows "1.10000". A null shows as empty.
            CommonFormat priceFormat = new CommonFormat((value, item) => value == null ? ""
                : ((decimal)value).ToString("F" + ((FXProductQuoteItem)item).DecimalPlace, CultureInfo.InvariantCulture), true);
            List<FXGridColumn> columns = new List<FXGridColumn>
            {
                new FXGridColumn(new GridViewDataColumn("sProductName") { HeaderText = RS.T("Product") }),
                new FXGridColumn(new GridViewCommandColumn("Sell") { HeaderText = RS.T("Sell") }) { CellFormatting = (s, e) => SetButtonText(e, "Sell") },
                new FXGridColumn(new GridViewDataColumn("Bid") { HeaderText = RS.T("Bid") }) { Format = priceFormat, CellFormatting = (s, e) => e.CellElement.BackColor = ((FXProductQuoteItem)e.Row.DataBoundItem).BidColor },
                new FXGridColumn(new GridViewDataColumn("Ask") { HeaderText = RS.T("Ask") }) { Format = priceFormat, CellFormatting = (s, e) => e.CellElement.BackColor = ((FXProductQuoteItem)e.Row.DataBoundItem).AskColor },
                new FXGridColumn(new GridViewCommandColumn("Buy") { HeaderText = RS.T("Buy") }) { CellFormatting = (s, e) => SetButtonText(e, "Buy") },
                new FXGridColumn(new GridViewDataColumn("High") { HeaderText = RS.T("High") }) { Format = priceFormat },
                new FXGridColumn(new GridViewDataColumn("Low") { HeaderText = RS.T("Low") }) { Format = priceFormat },
            };
            grid.AllowAddNewRow = false;
            grid.ShowGroupPanel = false;
            grid.Dock = DockStyle.Fill;
            TelerikGridHelper.PreparePositionDataGrid(grid, columns, false);
            grid.CommandCellClick += (sender, e) =>
            {
                FXProductQuoteItem item = (FXProductQuoteItem)e.Row.DataBoundItem;
                // Any command column other than Buy opens a sell.
                OpenTicket(item.nMarketCode, e.Column.Name == "Buy" ? OrderSide.BUY : OrderSide.SELL);
            };
            Controls.Add(grid);
        }

        private static void SetButtonText(CellFormattingEventArgs e, string text)
        {
            GridCommandCellElement cell = e.CellElement as GridCommandCellElement;
            if (cell != null)
            {
                cell.CommandButton.Text = RS.T(text);
                cell.CommandButton.ButtonFillElement.BackColor = FXStyle.ColorForKey("ConfirmButtonBackColor");
                cell.CommandButton.TextElement.ForeColor = FXStyle.ColorForKey("ConfirmButtonForeColor");
            }
        }

        /// <summary>
        /// The products the window quotes: the visible products of the logged-in client.
        /// </summary>
        protected virtual List<FXClientProductParam> GetProductParams()
        {
            FXUserInfo user = FEModule.User;
            return FEModule.FEControlManager.GetProductParamList()
                .Where(p => user != null && p.sClientCode == user.sUserCode && p.nVisibility != 0)
                .OrderBy(p => p.nSort ?? 0).ToList();
        }

        protected void LoadProducts()
        {
            quotes.Clear();
            qsDescriptions.Clear();
            foreach (FXClientProductParam p in GetProductParams())
            {
                // The market code maps to the quote server's name, which is the key of the quote
                // map.
                qsDescriptions[p.nMarketCode.Value] = p.sQSDescription;
                quotes.Add(new FXProductQuoteItem(p.nMarketCode.Value, p.sDescription, p.nDecimal ?? 0, p.nPipette ?? 0, p.nTradability != 0));
            }
            grid.DataSource = quotes;
            // Replaying the last map shows prices at once after a reload, instead of waiting for
            // the next quote.
            if (lastQuoteMap != null)
            {
                UpdateQuotes(lastQuoteMap);
            }
        }

        public IList<FXProductQuoteItem> Quotes
        {
            get { return quotes; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadProducts();
            // The listener is added after the rows exist, so the first quote finds them.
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

        private void UpdateQuotes(Dictionary<string, QuotePriceUpdate> fullQuoteMap)
        {
            for (int i = 0; i < quotes.Count; i++)
            {
                string qsDescription;
                QuotePriceUpdate update;
                if (qsDescriptions.TryGetValue(quotes[i].nMarketCode, out qsDescription) && fullQuoteMap.TryGetValue(qsDescription, out update))
                {
                    // The old prices are kept so the row is reset only when bid or ask changed. A
                    // change in high or low alone does not redraw the row.
                    decimal? bid = quotes[i].Bid, ask = quotes[i].Ask;
                    quotes[i].Update(update);
                    if (bid != quotes[i].Bid || ask != quotes[i].Ask)
                    {
                        quotes.ResetItem(i);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the order ticket on the product and side, floating beside this window.
        /// </summary>
        public FXOrderOpenCombineTicketV2 OpenTicket(int nMarketCode, OrderSide side)
        {
            FXOrderOpenCombineTicketV2 ticket = (FXOrderOpenCombineTicketV2)FormHelper.GetFormByMenuItem(FormHelper.GetMenuItem(FXMenuItemKey.MarketOrderLimitOpenCombineTicket), null);
            ticket.SetSelectedProduct(nMarketCode);
            ticket.Side = side;
            // The ticket is a window of its own beside the quotes, owned by the main window.
            ticket.StartPosition = FormStartPosition.Manual;
            // The ticket is placed half the window's width across and 40 pixels down, in screen
            // coordinates.
            ticket.Location = PointToScreen(new Point(Width / 2, 40));
            Form owner = TopLevelControl as Form;
            // A form cannot own itself, so when this window is top-level the ticket opens without
            // an owner.
            ticket.Show(owner == this ? null : owner);
            return ticket;
        }

        #region QuoteListener

        public void OnQuoteChange(Dictionary<string, QuotePriceUpdate> fullQuoteMap, List<object> updatedQuoteList, List<QuotePriceUpdate> newQuoteList)
        {
            // The map is stored before the handle check, so quotes that arrive before load still
            // reach LoadProducts.
            lastQuoteMap = fullQuoteMap;
            if (IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(new Action(() => UpdateQuotes(fullQuoteMap)));
            }
        }

        public void OnQuoteServerConnected() { }
        public void OnQuoteServerLost() { }
        public void OnQuoteServerResumed() { }

        #endregion
    }
}
