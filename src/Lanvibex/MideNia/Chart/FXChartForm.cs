using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AlgoTrade.AlgoTradeWrapper;
using AlgoTrade.Interface;
using belriNo;
using jaldaNia;
using Lanvibex.MideNia.AlgoTradeForm;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.MideNia.Chart.UI;
using Lanvibex.Preference;
using pelraTro;
using pelraTro.Study;
using velveVan.FEModule;
using velveVan.FEModule.ChartModule;
using zalleVan.Common;
using zalviVo;
using zalviVo.ChartDrawing;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Chart
{
    /// <summary>
    /// The chart window: the bars of one product and interval from FEChartRequestManager (history
    /// from the market server, the last bar moved by the quotes), the TA studies of an
    /// FXTAChartManager and the user's drawings, all kept in the window's FXChartPref. A custom
    /// indicator of an algo program is drawn here, and an algo program may be hooked to it.
    /// </summary>
    public class FXChartForm : FXBaseForm, IFEChartRequestCaller, IAlgoTradeHookedForm, IFXTAStudyExecutor
    {
        /// <summary>Bar intervals in minutes, as the market server takes them.</summary>
        private static readonly int[] Intervals = { 1, 5, 15, 30, 60, 240, 1440 };
        private const int DefaultPoints = 300;
        /// <summary>
        /// Shared by every chart window and read from other threads; each access locks the list
        /// itself, and OpenCharts hands out a copy so callers can enumerate it without holding the
        /// lock.
        /// </summary>
        private static readonly List<FXChartForm> openCharts = new List<FXChartForm>();

        private readonly ComboBox cbProduct, cbInterval, cbStudy, cbAddedStudy;
        private List<FXClientProductParam> products = new List<FXClientProductParam>();
        private FXClientProductParam product;
        private int interval = 5;
        private List<FXChartData> bars;
        /// <summary>
        /// Set by ChangeChart. The first non-empty data after that restores studies and drawings.
        /// Until then SaveDrawings does nothing, so the emptied chart cannot overwrite the stored
        /// drawings of the new product.
        /// </summary>
        private bool bRestoreOnData;
        /// <summary>
        /// Studies outlive a product or interval change, so they are restored from the preference
        /// only once per window.
        /// </summary>
        private bool bStudiesRestored;
        private FXTAStudyCustom customIndicator;
        private FXChartPref fallbackPref;
        /// <summary>The type each added study was made from, which the studies do not keep.</summary>
        private readonly Dictionary<FXTAStudy, FXTAChartConst.FXTAStudy> studyTypes = new Dictionary<FXTAStudy, FXTAChartConst.FXTAStudy>();

        /// <summary>The chart windows now open, for the launch dialog to hook a program to.</summary>
        public static IList<FXChartForm> OpenCharts
        {
            get { lock (openCharts) return openCharts.ToList(); }
        }

        public FXChart Chart { get; private set; }
        public FXTAChartManager StudyManager { get; private set; }
        /// <summary>The algo program running on this chart, if any.</summary>
        public LanvibexAlgoTradeWrapper Wrapper { get; set; }

        public FXChartForm()
        {
            IsSupportMultiOpen = true;
            this.Key = Lanvibex.OblaNor.Menu.FXMenuItemKey.ViewChart;
            Size = new Size(1000, 600);

            Chart = new FXChart { Dock = DockStyle.Fill };
            StudyManager = new FXTAChartManager(Chart);
            Chart.ChartDrawingDidUpdated += (c, list) => SaveDrawings();
            // The chart type is stored as the enum's integer, which OnLoad parses back.
            Chart.ChartTypeDidChanged += (c, type) => { Pref.ChartType = ((int)type).ToString(); SavePref(); };

            cbProduct = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };
            cbInterval = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 60 };
            cbInterval.Items.AddRange(Intervals.Select(i => (object)i.ToString()).ToArray());
            cbStudy = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 190 };
            foreach (FXTAChartConst.FXTAStudy s in Enum.GetValues(typeof(FXTAChartConst.FXTAStudy)))
            {
                // Only studies with a description are offered for adding.
                if (FXTAChartManager.DescriptionForStudies(s).Length > 0)
                    cbStudy.Items.Add(new StudyItem(s));
            }
            cbStudy.SelectedIndex = 0;
            cbAddedStudy = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };
            Button btnAdd = new Button { Text = RS.T("Add"), AutoSize = true };
            Button btnRemove = new Button { Text = RS.T("Remove"), AutoSize = true };
            Button btnIndicator = new Button { Text = RS.T("Custom Indicator"), AutoSize = true };
            btnAdd.Click += (s, e) => { if (cbStudy.SelectedItem != null) AddStudy(((StudyItem)cbStudy.SelectedItem).Study); };
            // The position in cbAddedStudy matches AddedStudies, because UpdateStudyList fills the
            // box from that same list in order.
            btnRemove.Click += (s, e) => { if (cbAddedStudy.SelectedIndex >= 0) RemoveStudy(AddedStudies[cbAddedStudy.SelectedIndex]); };
            btnIndicator.Click += (s, e) => RunCustomIndicator();

            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.AddRange(new Control[] {
                new Label { Text = RS.T("Product"), AutoSize = true, Margin = new Padding(3, 7, 0, 0) }, cbProduct,
                new Label { Text = RS.T("Interval"), AutoSize = true, Margin = new Padding(3, 7, 0, 0) }, cbInterval,
                new Label { Text = RS.T("Study"), AutoSize = true, Margin = new Padding(3, 7, 0, 0) }, cbStudy, btnAdd,
                cbAddedStudy, btnRemove, btnIndicator });
            Controls.Add(Chart);
            Controls.Add(bar);
        }

        /// <summary>The window's preference, or one of its own when no menu item gave it one.</summary>
        private FXChartPref Pref
        {
            // The fallback is made once and kept, so a window without a menu preference still
            // keeps its settings while open. SavePref never writes it to file.
            get { return preference as FXChartPref ?? (fallbackPref ?? (fallbackPref = new FXChartPref())); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Removed again in OnClosed.
            lock (openCharts) openCharts.Add(this);
            Chart.SetColorTheme(Pref.LookAndFeel, ServerProperties.Instance.IsGreenUp);
            Chart.ShowToolbar(Pref.ShowToolbar);
            int nChartType;
            if (int.TryParse(Pref.ChartType, out nChartType))
                Chart.UpdateMainChartTypeTo((FXChartConst.FXChartType)nChartType);

            // An agent sees the products with an empty client code; a user sees only the products
            // of their own code.
            string userCode = FEModule.User.bAgent ? "" : FEModule.User.sUserCode;
            products = FEModule.FEControlManager.GetProductParamList().Where(p => p.sClientCode == userCode).ToList();
            cbProduct.Items.AddRange(products.Select(p => (object)p.sDescription).ToArray());
            int nMarketCode, nInterval;
            // This is -1 when no market code is saved or its product is gone; the Math.Max below
            // then picks the first product.
            int index = int.TryParse(Pref.MarketCode, out nMarketCode) ? products.FindIndex(p => p.nMarketCode == nMarketCode) : -1;
            // A saved interval that is not one of Intervals is ignored, and the default of 5
            // stays.
            if (int.TryParse(Pref.Interval, out nInterval) && Array.IndexOf(Intervals, nInterval) >= 0)
                interval = nInterval;
            cbInterval.SelectedIndex = Array.IndexOf(Intervals, interval);
            cbProduct.SelectedIndex = Math.Max(0, index);
            // The handlers are attached only after the saved selection is set, so setting it fires
            // no ChangeChart. The one load is made explicitly below.
            cbProduct.SelectedIndexChanged += (s, ev) => ChangeChart(products[cbProduct.SelectedIndex], interval);
            cbInterval.SelectedIndexChanged += (s, ev) => ChangeChart(product, Intervals[cbInterval.SelectedIndex]);
            if (products.Count > 0)
                ChangeChart(products[cbProduct.SelectedIndex], interval);
        }

        /// <summary>
        /// Shows another product or interval: the drawings of the old one are kept, the chart is
        /// emptied and the new bars are asked for; the studies stay and are computed again.
        /// </summary>
        public void ChangeChart(FXClientProductParam newProduct, int newInterval)
        {
            // This must run before product and bRestoreOnData change, so the drawings are saved
            // under the old market code.
            SaveDrawings();
            product = newProduct;
            interval = newInterval;
            Pref.MarketCode = product.nMarketCode.ToString();
            Pref.Interval = interval.ToString();
            // A null bars makes the next data count as the first: the data source is set anew and
            // the studies are computed from index 0.
            bars = null;
            bRestoreOnData = true;
            Chart.ClearChart();
            StudyManager.ChartDataReset();
            Text = SelectedChartDesc();
            int nPoints;
            // With no Point saved, or an unparsable one, 300 bars are asked for.
            if (!int.TryParse(Pref.Point, out nPoints))
                nPoints = DefaultPoints;
            FEChartRequestManager.Instance.SubscribeChart(this, product.nMarketCode.Value, interval, nPoints);
        }

        public FXClientProductParam SelectedProduct
        {
            get { return product; }
        }

        /// <summary>The bar interval shown, in minutes.</summary>
        public int SelectedInterval
        {
            get { return interval; }
        }

        public string SelectedChartDesc()
        {
            return product == null ? RS.T("Chart") : product.sDescription + " " + interval;
        }

        public FXChart GetCurrentChart()
        {
            return Chart;
        }

        /// <summary>
        /// Posts the update to the UI thread. It is dropped once the window is disposed or has no
        /// handle, because BeginInvoke needs one.
        /// </summary>
        public void ChartDataDidUpdated(List<FXChartData> productChartList, ChartData rawChartData, bool fullUpdate, int smallestUpdateIndex, double price, int decimalPlace, FEChartRequestWorker.ChartDataUpdateType updateType)
        {
            if (IsDisposed || !IsHandleCreated || productChartList == null)
                return;
            BeginInvoke(new Action(() => ShowData(productChartList, smallestUpdateIndex, price, decimalPlace, updateType)));
        }

        private void ShowData(List<FXChartData> list, int updateIndex, double price, int decimalPlace, FEChartRequestWorker.ChartDataUpdateType updateType)
        {
            // These are checked again because the window may close, or the list may be empty,
            // between the post and this run.
            if (IsDisposed || product == null || list.Count == 0)
                return;
            // A NO_UPDATE only moves the latest price. The first data after a change is always
            // loaded.
            if (bars == null || updateType != FEChartRequestWorker.ChartDataUpdateType.NO_UPDATE)
            {
                bool bFirst = bars == null;
                bars = list;
                Chart.SetDataSource(FXChartConst.MAIN_CHART, product.sQSDescription, list, "Timestamp", decimalPlace, true, 4,
                    Color.Empty, product.sDescription, product.nMarketCode.Value, bFirst, false);
                // On first data the studies are computed from bar 0; after that, only from the
                // smallest index that changed.
                StudyManager.ChartDataDidUpdated(list, list, bFirst ? 0 : updateIndex, decimalPlace);
            }
            Chart.SetLatestPrice(price, decimalPlace);
            // Studies and drawings are restored only once bars exist to place them on.
            if (bRestoreOnData)
            {
                RestoreStudies();
                var theme = Pref.LookAndFeel;
                // Each drawing is rebuilt from its string with the current theme, so the chart
                // gets new objects and not the preference's cached ones.
                Chart.SetDrawingDetails(Pref.GetAllDrawingsForProduct(product.nMarketCode.Value)
                    .Select(d => FXChartDrawing.GetChartDrawingFromString(d.StringDescription(), theme)).Where(d => d != null).ToList());
                Chart.UpdateDrawing(FXChartConst.MAIN_CHART);
                bRestoreOnData = false;
            }
        }

        #region Studies
        private class StudyItem
        {
            public readonly FXTAChartConst.FXTAStudy Study;
            public StudyItem(FXTAChartConst.FXTAStudy study) { Study = study; }
            /// <summary>
            /// This is the text the study box shows.
            /// </summary>
            public override string ToString() { return RS.T(FXTAChartManager.DescriptionForStudies(Study)); }
        }

        /// <summary>
        /// Adds a study after its parameters are edited in the study's parameter controls; null
        /// when the user cancels.
        /// </summary>
        public FXTAStudy AddStudy(FXTAChartConst.FXTAStudy studyType)
        {
            FXTAStudy study = StudyManager.GetStudy(studyType);
            FXTAParameter[] param = EditParameters(study.GetName(), study.RequiredParameter());
            if (param == null)
                return null;
            // The type is recorded only after OK, so a cancelled study is neither listed nor
            // saved.
            studyTypes[study] = studyType;
            AddStudy(study, param);
            SaveStudies();
            return study;
        }

        private void AddStudy(FXTAStudy study, FXTAParameter[] param)
        {
            if (bars != null)
                study.SetDecimalPlace(product.nDecimal.Value);
            // With no bars yet, the study gets empty lists; it is computed when data arrives
            // through ChartDataDidUpdated.
            StudyManager.AddStudyToChart(study, param, bars ?? new List<FXChartData>(), bars ?? new List<FXChartData>());
            UpdateStudyList();
        }

        public void RemoveStudy(FXTAStudy study)
        {
            StudyManager.RemoveStudy(study);
            studyTypes.Remove(study);
            UpdateStudyList();
            SaveStudies();
        }

        /// <summary>The studies the user added, as the remove list shows them.</summary>
        private List<FXTAStudy> AddedStudies
        {
            // Studies of a hooked algo program belong to that program; they are neither listed for
            // removal nor saved.
            get { return StudyManager.ListStudy.Where(s => !s.IsAlgoTradeCustomStudy()).ToList(); }
        }

        private void UpdateStudyList()
        {
            cbAddedStudy.Items.Clear();
            cbAddedStudy.Items.AddRange(AddedStudies.Select(s => (object)s.GetLegendTitle()).ToArray());
            if (cbAddedStudy.Items.Count > 0)
                cbAddedStudy.SelectedIndex = cbAddedStudy.Items.Count - 1;
        }

        /// <summary>
        /// One row of FXTAChartParam*Control a parameter, on copies, so that Cancel changes nothing.
        /// </summary>
        protected virtual FXTAParameter[] EditParameters(string title, FXTAParameter[] param)
        {
            // The controls edit clones, so Cancel leaves the study's own parameters untouched.
            FXTAParameter[] copy = param.Select(p => p.Clone()).ToArray();
            // Each row takes 28 pixels, plus 44 for the buttons. For example, 3 parameters give a
            // height of 3 * 28 + 44 = 128.
            using (Form dlg = new Form { Text = RS.T(title), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ClientSize = new Size(260, 28 * copy.Length + 44) })
            {
                for (int i = 0; i < copy.Length; i++)
                {
                    FXTAChartParamControl ctl;
                    switch (copy[i].GetValueType())
                    {
                        case FXTAParameter.ValueType.COLOR: ctl = new FXTAChartParamColorControl(copy[i]); break;
                        case FXTAParameter.ValueType.FACTOR: ctl = new FXTAChartParamFactorControl(copy[i]); break;
                        default: ctl = new FXTAChartParamIntervalControl(copy[i]); break;
                    }
                    ctl.SetBounds(8, 8 + 28 * i, 244, 24);
                    dlg.Controls.Add(ctl);
                }
                // The buttons sit below the last row, at y = 12 + 28 * n.
                Button ok = new Button { Text = RS.T("OK"), DialogResult = DialogResult.OK, Bounds = new Rectangle(96, 12 + 28 * copy.Length, 75, 24) };
                Button cancel = new Button { Text = RS.T("Cancel"), DialogResult = DialogResult.Cancel, Bounds = new Rectangle(177, 12 + 28 * copy.Length, 75, 24) };
                dlg.Controls.AddRange(new Control[] { ok, cancel });
                dlg.AcceptButton = ok;
                dlg.CancelButton = cancel;
                return dlg.ShowDialog(this) == DialogResult.OK ? copy : null;
            }
        }

        /// <summary>Studies as "type%_%param%_%param" joined by FXChartPref.STUDY_SEP.</summary>
        private void SaveStudies()
        {
            // For example, a study of type 3 with parameters A and B is saved as "3%_%A%_%B", and
            // studies are joined with "%$%". A study with no recorded type is left out.
            Pref.Studies = string.Join(FXChartPref.STUDY_SEP, AddedStudies.Where(s => studyTypes.ContainsKey(s))
                .Select(s => string.Join(FXChartPref.STUDY_PARM_SEP, new[] { ((int)studyTypes[s]).ToString() }
                    .Concat(s.GetParameter().Select(p => p.GetStringRepresentation())))));
            SavePref();
        }

        private void RestoreStudies()
        {
            // Studies stay across product changes, so restoring them a second time would add
            // duplicates.
            if (bStudiesRestored || string.IsNullOrEmpty(Pref.Studies))
                return;
            // The flag is set before the loop, so an entry that fails is not tried again on later
            // data.
            bStudiesRestored = true;
            foreach (string sStudy in Pref.Studies.Split(new[] { FXChartPref.STUDY_SEP }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = sStudy.Split(new[] { FXChartPref.STUDY_PARM_SEP }, StringSplitOptions.None);
                FXTAChartConst.FXTAStudy studyType = (FXTAChartConst.FXTAStudy)int.Parse(parts[0]);
                FXTAStudy study = StudyManager.GetStudy(studyType);
                if (study == null)
                    continue;
                studyTypes[study] = studyType;
                // The parameters follow the type, in the order they were saved.
                AddStudy(study, parts.Skip(1).Select(FXTAParameter.ParseFromStringRepresentation).ToArray());
            }
        }
        #endregion

        #region Custom indicator and hooked programs
        /// <summary>
        /// Runs a compiled program hooked to this chart: its custom indicator is drawn here.
        /// </summary>
        private void RunCustomIndicator()
        {
            string file = Lanvibex.Util.FileHelper.ChooseFileName(AlgoTradeConst.AlgoTradeExeuctableFolder, AlgoTradeConst.ALGOTRADE_EXECUTABLE_FILTER, 1);
            if (file == null)
                return;
            // A chart holds one program, so the previous one is unloaded before the new one is
            // even initialized.
            if (Wrapper != null)
                Wrapper.Unload();
            try
            {
                var wrapper = new LanvibexAlgoTradeWrapper(this, AlgoTradeProgramType.MarketProgram, file) { HookedChartForm = this };
                if (!wrapper.Initialize())
                    return;
                Wrapper = wrapper;
                // Execute runs on a background thread so it does not block the UI or keep the
                // process alive at exit.
                new Thread(wrapper.Execute) { IsBackground = true }.Start();
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Error, "Failed to run Algo!", ex);
                MessageBox.Show(this, RS.T("Failed to run Algo!") + "\n" + ex.Message);
            }
        }

        public void SetCustomIndicator(FXTAStudyCustom customIndicator)
        {
            this.customIndicator = customIndicator;
        }

        public void AddCustomIndicator(FXTAStudyCustom study)
        {
            // The program calls this from its own thread; Invoke waits until the study is on the
            // chart.
            if (InvokeRequired)
            {
                Invoke(new Action<FXTAStudyCustom>(AddCustomIndicator), study);
                return;
            }
            // A study is attached to the chart only once.
            if (!study.IsAttachedToChart())
                study.SetChart(Chart);
            StudyManager.AddStudyToChart(study, study.RequiredParameter(), bars, bars);
        }

        public void UpdateStudySeries(FXTAStudyCustom study)
        {
            if (IsDisposed || !IsHandleCreated)
                return;
            // The study may have been removed between the post and this run, so it is updated only
            // while it is still listed.
            BeginInvoke(new Action(() => { if (StudyManager.ListStudy.Contains(study)) study.UpdateSeries(); }));
        }
        #endregion

        /// <summary>
        /// Keeps the drawings of the product shown; not while the chart is emptied for another
        /// product or interval and its drawings are not back yet.
        /// </summary>
        private void SaveDrawings()
        {
            if (product == null || bRestoreOnData)
                return;
            // A new list, so the list stored in the preference is not the chart's own collection.
            List<FXChartDrawing> drawings = new List<FXChartDrawing>(Chart.AllDrawingDetails());
            // The chart leaves a new drawing's market code unset; the preference groups by it.
            foreach (FXChartDrawing drawing in drawings)
                drawing.MarketCode = product.nMarketCode.Value;
            Pref.SetAllDrawingsForProduct(product.nMarketCode.Value, drawings);
            SavePref();
        }

        private void SavePref()
        {
            // Only a preference from a menu item is written to file; the fallback is kept in
            // memory only.
            if (preference != null)
                FEPreferenceManager.Instance.SavePreferencesToFile();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Removed first, so the launch dialog can no longer hook a program to a closing
            // window. The drawings are saved while product is still set.
            lock (openCharts) openCharts.Remove(this);
            FEChartRequestManager.Instance.UnsubscribeChart(this);
            if (Wrapper != null)
                Wrapper.Unload();
            SaveDrawings();
            base.OnClosed(e);
        }
    }
}
