using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AlgoTrade.AlgoTradeWrapper;
using belriNo;
using Lanvibex.OblaNor.AlgoTradeData;
using Lanvibex.Util;
using velveVan.FEModule;
using static AlgoTrade.Program;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    /// <summary>
    /// The dialog a backtest starts from: the program's input parameters, the product, the
    /// starting balance, costs and prices, and where the history comes from (the market server's
    /// bars or a CSV file). Input values are remembered per program in AlgoTradeParamPrefManager.
    /// </summary>
    public class AlgoTradeLaunchForm : Form
    {
        /// <summary>
        /// These are the keys of BacktestValues.
        /// </summary>
        public enum BackTestParameter
        {
            BackTestClientProductParam,
            BackTestCommission,
            BackTestSpread,
            BackTestTickSourceType,
            BackTestTickSourceParamSystemInterval,
            BackTestTickSourceParamSystemPoint,
            BackTestTickSourceCustomInterval,
            BackTestTickSourceCustomFilePathList,
            BackTestPriceType,
            BackTestPLCalculationType,
            BackTestInitBalance
        }

        protected readonly AlgoTradeProgramType programType;
        protected readonly TableLayoutPanel options;
        protected readonly ComboBox cbProduct;
        protected readonly List<FXClientProductParam> products;
        private readonly DataGridView grid;
        private List<AlgoTradeInputParameter> inputs = new List<AlgoTradeInputParameter>();
        private string algoName;

        private TextBox tbBalance, tbCommission, tbSpread, tbPoints, tbFile;
        private ComboBox cbPriceType, cbPLType, cbSource, cbSystemInterval, cbCustomInterval;

        public Dictionary<BackTestParameter, object> BacktestValues { get; private set; }

        public AlgoTradeLaunchForm(AlgoTradeProgramType programType)
        {
            this.programType = programType;
            Text = RS.T("Algo Trade");
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(460, 520);
            MinimizeBox = MaximizeBox = false;

            // Agents list the products whose sClientCode is empty; other users list only their
            // own.
            string userCode = FEModule.User.bAgent ? "" : FEModule.User.sUserCode;
            products = FEModule.FEControlManager.GetProductParamList().Where(p => p.sClientCode == userCode).ToList();
            cbProduct = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            cbProduct.Items.AddRange(products.Select(p => (object)p.sDescription).ToArray());
            // With no products the combo stays empty and OK is refused.
            if (products.Count > 0)
                cbProduct.SelectedIndex = 0;

            options = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(6) };
            options.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            options.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddOption("Product", cbProduct);
            AddOptions();

            grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            grid.Columns.Add("Variable", RS.T("Variable"));
            grid.Columns.Add("Type", RS.T("Type"));
            grid.Columns.Add("Value", RS.T("Value"));
            grid.Columns[0].ReadOnly = grid.Columns[1].ReadOnly = true;

            Button ok = new Button { Text = RS.T("OK"), Width = 80 };
            Button cancel = new Button { Text = RS.T("Cancel"), Width = 80, DialogResult = DialogResult.Cancel };
            // EndEdit commits the cell still being edited, so ReadValues sees its typed text. The
            // dialog closes only when every value was accepted.
            ok.Click += (s, e) => { grid.EndEdit(); if (ReadValues()) { DialogResult = DialogResult.OK; Close(); } };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            AcceptButton = ok;
            CancelButton = cancel;

            // A docked control added earlier is laid out later, so the grid goes first and fills
            // what the buttons, options and label leave.
            Controls.Add(grid);
            Controls.Add(new Label { Text = RS.T("Input Parameters"), Dock = DockStyle.Top, Height = 20 });
            Controls.Add(options);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Each call adds one row: the label in the first column, the control in the second.
        /// </summary>
        protected void AddOption(string title, Control control)
        {
            control.Dock = DockStyle.Fill;
            options.Controls.Add(new Label { Text = RS.T(title), AutoSize = true, Anchor = AnchorStyles.Left });
            options.Controls.Add(control);
        }

        /// <summary>
        /// selected must be a valid index into items, or setting SelectedIndex throws.
        /// </summary>
        protected static ComboBox NewCombo(IEnumerable<string> items, int selected)
        {
            ComboBox cb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            cb.Items.AddRange(items.Select(i => (object)RS.T(i)).ToArray());
            cb.SelectedIndex = selected;
            return cb;
        }

        /// <summary>The settings below the product: the backtest's own.</summary>
        protected virtual void AddOptions()
        {
            tbBalance = new TextBox { Text = "10000" };
            tbCommission = new TextBox { Text = "0" };
            tbSpread = new TextBox { Text = "0" };
            // Index 3 makes "Close" the default.
            cbPriceType = NewCombo(new[] { "Open", "High", "Low", "Close" }, 3);
            cbPLType = NewCombo(new[] { "Money", "Pips" }, 0);
            cbSource = NewCombo(new[] { "Server history", "CSV file" }, 0);
            string[] intervals = FEMarketControlManager.CHART_INTERVAL_DESC_VALUES.Select(d => d + " " + RS.T("min")).ToArray();
            cbSystemInterval = NewCombo(intervals, 0);
            // The default is the last entry of POINT_VALUES.
            tbPoints = new TextBox { Text = FEMarketControlManager.POINT_VALUES.Last().ToString() };
            // Index 1 selects the first real interval, after "Tick".
            cbCustomInterval = NewCombo(new[] { RS.T("Tick") }.Concat(intervals), 1);
            tbFile = new TextBox();
            Button browse = new Button { Text = RS.T("Browse"), AutoSize = true, Dock = DockStyle.Right };
            browse.Click += (s, e) =>
            {
                string file = FileHelper.ChooseFileName(AlgoTradeConst.AlgoTradeExeuctableFolder, AlgoTradeConst.ALGOTRADE_CHARTDATA_FILES_FILTER, 1);
                if (file != null)
                {
                    tbFile.Text = file;
                    // Choosing a file also switches the history source to the CSV file.
                    cbSource.SelectedIndex = 1;
                }
            };
            Panel filePanel = new Panel { Height = tbFile.Height + 2 };
            tbFile.Dock = DockStyle.Fill;
            filePanel.Controls.Add(tbFile);
            filePanel.Controls.Add(browse);

            AddOption("Initial Balance", tbBalance);
            AddOption("Commission per Lot", tbCommission);
            AddOption("Spread", tbSpread);
            AddOption("Price", cbPriceType);
            AddOption("P/L in", cbPLType);
            AddOption("History", cbSource);
            AddOption("Interval", cbSystemInterval);
            AddOption("Points", tbPoints);
            AddOption("File Interval", cbCustomInterval);
            AddOption("File", filePanel);
        }

        /// <summary>Reads the settings below the product; false, after a message, when one is wrong.</summary>
        protected virtual bool ReadOptions(FXClientProductParam product)
        {
            decimal balance, commission, spread;
            int points;
            // All four fields are parsed in the current culture, whichever history is chosen, so
            // an unparsable Points also blocks a CSV run.
            if (!decimal.TryParse(tbBalance.Text, out balance) || !decimal.TryParse(tbCommission.Text, out commission)
                || !decimal.TryParse(tbSpread.Text, out spread) || !int.TryParse(tbPoints.Text, out points))
                return Refuse("Please enter a number.");
            // Which keys are present depends on the history source; BacktestValues is replaced
            // only once every check has passed.
            var values = new Dictionary<BackTestParameter, object>();
            values[BackTestParameter.BackTestClientProductParam] = product;
            values[BackTestParameter.BackTestInitBalance] = balance;
            values[BackTestParameter.BackTestCommission] = commission;
            values[BackTestParameter.BackTestSpread] = spread;
            values[BackTestParameter.BackTestPriceType] = cbPriceType.SelectedIndex;
            values[BackTestParameter.BackTestPLCalculationType] = cbPLType.SelectedIndex;
            if (cbSource.SelectedIndex == 0)
            {
                values[BackTestParameter.BackTestTickSourceType] = (int)BackTestTickSourceType.ISystemIntOrPoint;
                // The interval list is built from CHART_INTERVAL_DESC_VALUES, so the two arrays
                // must stay index-aligned.
                values[BackTestParameter.BackTestTickSourceParamSystemInterval] = FEMarketControlManager.CHART_INTERVAL_VALUES[cbSystemInterval.SelectedIndex];
                values[BackTestParameter.BackTestTickSourceParamSystemPoint] = points;
            }
            else
            {
                if (!System.IO.File.Exists(tbFile.Text))
                    return Refuse("Please choose a file.");
                // Index 0 of this list is "Tick" and stands for interval 0; the rest are shifted
                // by one. For example, index 1 maps to CHART_INTERVAL_VALUES[0].
                int interval = cbCustomInterval.SelectedIndex == 0 ? 0 : FEMarketControlManager.CHART_INTERVAL_VALUES[cbCustomInterval.SelectedIndex - 1];
                values[BackTestParameter.BackTestTickSourceType] = (int)BackTestTickSourceType.ICustomInterval;
                values[BackTestParameter.BackTestTickSourceCustomInterval] = interval;
                // The single chosen file is paired with its interval.
                values[BackTestParameter.BackTestTickSourceCustomFilePathList] = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(interval, tbFile.Text) };
            }
            BacktestValues = values;
            return true;
        }

        /// <summary>
        /// This always returns false, so callers can return its result directly.
        /// </summary>
        protected bool Refuse(string message)
        {
            MessageBox.Show(this, RS.T(message), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Lists the program's inputs with their default values, or the values last used with a
        /// program of this name.
        /// </summary>
        public void SetInputParameter(string algoName, IEnumerable<AlgoTradeInputParameter> inputParameters)
        {
            this.algoName = algoName;
            Text = RS.T("Algo Trade") + " - " + algoName;
            inputs = inputParameters.ToList();
            AlgoTradeParamPref pref = AlgoTradeParamPrefManager.Instance.GetAlgoTradeParam(algoName);
            grid.Rows.Clear();
            foreach (AlgoTradeInputParameter p in inputs)
            {
                string saved;
                string text = p.MValue == null ? "" : p.MValue.ToString();
                // A remembered value is used only while it still parses as the input's current
                // type; otherwise the program's default is shown.
                if (pref != null && pref.AlgoTradeParam.TryGetValue(p.Variable, out saved) && ParseValue(p.Type, saved) != null)
                    text = saved;
                grid.Rows.Add(p.Variable, p.Type.Name, text);
            }
        }

        public void SetSelectedProduct(FXClientProductParam product)
        {
            // Products are matched by nMarketCode; when none matches, the selection is left as it
            // is.
            int index = products.FindIndex(p => p.nMarketCode == product.nMarketCode);
            if (index >= 0)
                cbProduct.SelectedIndex = index;
        }

        /// <summary>The inputs as edited, valid once the dialog returned OK.</summary>
        public IEnumerable<AlgoTradeInputParameter> EditedValues
        {
            get { return inputs; }
        }

        private bool ReadValues()
        {
            if (cbProduct.SelectedIndex < 0)
                return Refuse("Please choose a product.");
            // Every input is checked before anything is assigned, so a refusal here or in
            // ReadOptions leaves the inputs and the saved preferences untouched.
            var edited = new Dictionary<string, string>();
            for (int i = 0; i < inputs.Count; i++)
            {
                // Rows were added in the order of inputs, so row i holds inputs[i].
                string text = Convert.ToString(grid.Rows[i].Cells[2].Value);
                if (ParseValue(inputs[i].Type, text) == null)
                    return Refuse(string.Format(RS.T("Wrong value of {0}"), inputs[i].Variable));
                edited[inputs[i].Variable] = text;
            }
            if (!ReadOptions(products[cbProduct.SelectedIndex]))
                return false;
            for (int i = 0; i < inputs.Count; i++)
                inputs[i].MValue = ParseValue(inputs[i].Type, edited[inputs[i].Variable]);
            // algoName stays null until SetInputParameter is called; in that case nothing is
            // remembered.
            if (algoName != null)
                AlgoTradeParamPrefManager.Instance.SetAlgoTradeParam(new AlgoTradeParamPref(algoName, edited));
            return true;
        }

        /// <summary>The value of an input typed as text (a colour as "R,G,B"), or null when it does not parse.</summary>
        public static MValue ParseValue(Type type, string text)
        {
            // Null is treated as empty text. Any text, including empty, is a valid MString.
            text = (text ?? "").Trim();
            int n;
            double d;
            bool b;
            DateTime t;
            if (type == typeof(MString))
                return new MString(text);
            if (type == typeof(MInt))
                return int.TryParse(text, out n) ? (MValue)(MInt)n : null;
            if (type == typeof(MDouble))
                return double.TryParse(text, out d) ? (MValue)(MDouble)d : null;
            // Accepts "true" or "false" in any letter case, or "1" and "0".
            if (type == typeof(MBool))
                return bool.TryParse(text, out b) ? (MValue)(MBool)b : (text == "1" || text == "0") ? (MValue)(MBool)(text == "1") : null;
            // The date is parsed with the current culture.
            if (type == typeof(MDateTime))
                return DateTime.TryParse(text, out t) ? (MValue)(MDateTime)t : null;
            if (type == typeof(MColor))
            {
                // Each part must be an integer from 0 to 255. For example, "255, 128,0" gives a
                // colour, while "256,0,0" or "1,2" gives null.
                int[] rgb = text.Split(',').Select(s => int.TryParse(s.Trim(), out n) && n >= 0 && n <= 255 ? n : -1).ToArray();
                return rgb.Length == 3 && rgb.All(c => c >= 0) ? (MValue)(MColor)Color.FromArgb(rgb[0], rgb[1], rgb[2]) : null;
            }
            // An input of any other type never parses, so OK is always refused for it.
            return null;
        }
    }
}
