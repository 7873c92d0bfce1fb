using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using belriNo;
using Lanvibex.MideNia.Base.Control;
using Lanvibex.MideNia.Base.Form;
using QuoteClient;
using jaldaNia;
using velveVan;
using velveVan.FEModule;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.General
{
    /// <summary>
    /// The value, in the account's currency, of one price step of a product for a number of
    /// lots, at the current bid.
    /// </summary>
    public class FXPipCalculatorForm : FXBaseForm
    {
        private readonly ComboBox cboProduct = new ComboBox();
        private readonly NumericUpDown numLot = new NumericUpDown();
        private readonly FXConfirmButton btnCalculate = new FXConfirmButton();
        private readonly FXLabel lblResult = new FXLabel();
        private readonly List<FXClientProductParam> products;

        public FXPipCalculatorForm()
        {
            Text = RS.T("Pip Calculator");
            ClientSize = new Size(340, 160);
            FXUserInfo user = FEModule.User;
            // Only the logged-in client's products with nonzero visibility, ordered by nSort, with
            // a missing sort taken as 0. With no user the list is empty.
            products = FEModule.FEControlManager.GetProductParamList()
                .Where(p => user != null && p.sClientCode == user.sUserCode && p.nVisibility != 0).OrderBy(p => p.nSort ?? 0).ToList();

            TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(10) };
            cboProduct.DropDownStyle = ComboBoxStyle.DropDownList;
            cboProduct.Width = 160;
            // Descriptions are added in list order, so the combo's SelectedIndex indexes products
            // directly.
            cboProduct.Items.AddRange(products.Select(p => (object)p.sDescription).ToArray());
            if (products.Count > 0)
            {
                cboProduct.SelectedIndex = 0;
            }
            numLot.DecimalPlaces = 2;
            // The minimum stays at the NumericUpDown default of 0, so a lot of 0 can be entered.
            numLot.Maximum = 1000;
            numLot.Value = 1;
            btnCalculate.Text = RS.T("Calculate");
            btnCalculate.AutoSize = true;
            // The result is only recomputed on click; changing the product or the lot leaves the
            // old text showing.
            btnCalculate.Click += (sender, e) => lblResult.Text = Calculate();
            lblResult.AutoSize = true;
            panel.Controls.Add(new FXLabel { Text = RS.T("Product"), AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
            panel.Controls.Add(cboProduct);
            panel.Controls.Add(new FXLabel { Text = RS.T("Lot"), AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
            panel.Controls.Add(numLot);
            panel.Controls.Add(btnCalculate);
            panel.Controls.Add(lblResult);
            Controls.Add(panel);
        }

        /// <summary>
        /// The pip value text of the chosen product and lots, or why there is none.
        /// </summary>
        public string Calculate()
        {
            // A negative index happens only when the product list is empty.
            if (cboProduct.SelectedIndex < 0)
            {
                return "";
            }
            FXClientProductParam param = products[cboProduct.SelectedIndex];
            FEControlManager manager = FEModule.FEControlManager;
            List<StreamProductTrading> latestQuotes = manager.QSManager.StreamProductTradingList;
            // Uses the first quote with the product's market code. A null quote list counts as no
            // quote.
            StreamProductTrading quote = latestQuotes == null ? null : latestQuotes.FirstOrDefault(q => q.nMarketCode == param.nMarketCode);
            // A missing quote, missing current price or missing bid all end in "No quote".
            decimal? bid = quote == null || quote.GetCurrPrice() == null ? null : quote.GetCurrPrice().GetBidValue();
            if (bid == null)
            {
                return RS.T("No quote");
            }
            decimal value = FXCalcWorker.GetPIPValue(numLot.Value, bid.Value, param, manager.BranchSetting, manager.BranchCurrency, latestQuotes);
            // A negative pip value from the worker is shown as not available rather than as an
            // amount.
            if (value < 0)
            {
                return RS.T("N/A");
            }
            // Formatted with the branch currency's symbol and its calculation decimals.
            return RS.T("Pip Value") + ": " + DecimalHelper.ToCurrencyFormat(manager.BranchCurrency.sSymbol, value, manager.BranchCurrency.nCalcDecimal, true);
        }
    }
}
