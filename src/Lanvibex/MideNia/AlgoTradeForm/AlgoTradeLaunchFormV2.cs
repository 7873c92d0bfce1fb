using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AlgoTrade.AlgoTradeWrapper;
using AlgoTrade.LiveTrade;
using belriNo;
using Lanvibex.MideNia.Chart;
using Lanvibex.OblaNor.AlgoTradeData;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    /// <summary>
    /// The dialog a live run starts from: the program's inputs, the product, whether orders are
    /// sent at once or shown as signals to confirm, the bar interval and number of bars, and, for a
    /// program run with a chart, the chart window it is hooked to.
    /// </summary>
    public class AlgoTradeLaunchFormV2 : AlgoTradeLaunchForm
    {
        public enum LiveTradeParameter
        {
            LiveTradeMode,
            LiveTradeClientProductParam,
            LiveTradeChartInterval,
            LiveTradeChartPoint,
            LiveTradeChartForm
        }

        /// <summary>Bar intervals in minutes, as the market server takes them.</summary>
        private static readonly int[] Intervals = { 1, 5, 15, 30, 60, 240, 1440 };
        private ComboBox cbTradeMode, cbInterval, cbChart;
        private TextBox tbPoints;
        private List<FXChartForm> charts;

        public Dictionary<LiveTradeParameter, object> LiveTradeValues { get; private set; }

        public AlgoTradeLaunchFormV2(AlgoTradeProgramType programType) : base(programType)
        {
        }

        protected override void AddOptions()
        {
            // TradeModeConstants.MANUAL (0) turns orders into signals; 1 sends them.
            cbTradeMode = NewCombo(new[] { "Signal (confirm each order)", "Automatic" }, 1);
            cbInterval = NewCombo(Intervals.Select(i => i + " " + RS.T("min")), 0);
            tbPoints = new TextBox { Text = "300" };
            AddOption("Trade Mode", cbTradeMode);
            AddOption("Interval", cbInterval);
            AddOption("Points", tbPoints);
            if (programType == AlgoTradeProgramType.MarketProgram)
            {
                charts = FXChartForm.OpenCharts.ToList();
                cbChart = NewCombo(new[] { RS.T("None") }.Concat(charts.Select(c => c.SelectedChartDesc())), 0);
                cbChart.SelectedIndexChanged += (s, e) =>
                {
                    // A program hooked to a chart runs on that chart's product and bars.
                    FXChartForm form = SelectedChartForm;
                    if (form != null && form.SelectedProduct != null)
                    {
                        SetSelectedProduct(form.SelectedProduct);
                        SetSelectedInterval(form.SelectedInterval);
                    }
                };
                AddOption("Chart", cbChart);
            }
        }

        private FXChartForm SelectedChartForm
        {
            get { return cbChart == null || cbChart.SelectedIndex <= 0 ? null : charts[cbChart.SelectedIndex - 1]; }
        }

        public void SetSelectedPoint(int point)
        {
            tbPoints.Text = point.ToString();
        }

        public void SetSelectedInterval(int interval)
        {
            int index = Array.IndexOf(Intervals, interval);
            if (index >= 0)
                cbInterval.SelectedIndex = index;
        }

        public void SetSelectedChartForm(FXChartForm form)
        {
            if (charts != null && charts.Contains(form))
                cbChart.SelectedIndex = charts.IndexOf(form) + 1;
        }

        /// <summary>The inputs as edited, valid once the dialog returned OK.</summary>
        public IEnumerable<AlgoTradeInputParameter> BindingValues
        {
            get { return EditedValues; }
        }

        protected override bool ReadOptions(FXClientProductParam product)
        {
            int points;
            if (!int.TryParse(tbPoints.Text, out points) || points <= 0)
                return Refuse("Please enter a number.");
            var values = new Dictionary<LiveTradeParameter, object>();
            values[LiveTradeParameter.LiveTradeMode] = cbTradeMode.SelectedIndex == 0 ? TradeModeConstants.MANUAL : 1;
            values[LiveTradeParameter.LiveTradeClientProductParam] = product;
            values[LiveTradeParameter.LiveTradeChartInterval] = Intervals[cbInterval.SelectedIndex];
            values[LiveTradeParameter.LiveTradeChartPoint] = points;
            values[LiveTradeParameter.LiveTradeChartForm] = SelectedChartForm;
            LiveTradeValues = values;
            return true;
        }
    }
}
