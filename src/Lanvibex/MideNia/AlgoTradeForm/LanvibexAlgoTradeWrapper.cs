/*
 * Wraps a live-trading strategy. Before a run, it collects the strategy inputs, product, chart
 * interval and point, and an optional chart to attach to. The dialog runs on the UI thread, and
 * the chosen values are written back into the strategy function and kept on the wrapper. The next
 * prompt pre-selects those kept values. Signal orders raised by the function are queued onto the
 * UI thread and gathered in a single shared signal window. On unload, chart subscriptions are
 * released and the attached chart form is detached from the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlgoTrade;
using AlgoTrade.AlgoTradeWrapper;
using AlgoTrade.BaseFunction;
using AlgoTrade.LiveTrade;
using static AlgoTrade.Program;
using Lanvibex.OblaNor.AlgoTradeData;
using Lanvibex.MideNia.Chart;
using velveVan.FEModule;
using belriNo;
using belriNo.Abstractmodel;
using System.Data;
using System.Media;
using System.Drawing;
using Telerik.WinControls.UI;
using jaldaNia;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    public class LanvibexAlgoTradeWrapper : AlgoTradeWrapper, IDisposable
    {
        /// <summary>
        /// Set from the launch dialog in market mode, and passed back to the next dialog as the
        /// preselected chart.
        /// </summary>
        public FXChartForm HookedChartForm;

        public LanvibexAlgoTradeWrapper(Control parent, AlgoTradeProgramType programType, String assemblyFile)
            : base(parent, programType, assemblyFile)
        { }

        /// <summary>
        /// Type of the AlgoTrade class, this is a specified constructor for debug purpose.
        /// </summary>
        public LanvibexAlgoTradeWrapper(Control parent, AlgoTradeProgramType programType, Type classType)
            : base(parent, programType, classType)
        { }

        /// <summary>
        /// Subscribes to signal changes before returning the function, so no signal raised during
        /// the run is missed.
        /// </summary>
        protected override AlgoTradeBaseFunction GetAlgoTradeFunction(AlgoTradeProgramType programType)
        {
            AlgoTradeFunction function = new AlgoTradeFunction();
            function.AlgoTradeSignalDidChanged += function_AlgoTradeSignalDidChanged;
            return function;
        }

        private void function_AlgoTradeSignalDidChanged(List<FXConsolidateOrderModel> SignalOrderList)
        {
            // BeginInvoke queues the update and returns at once, so the thread raising the signal
            // never waits for the UI.
            if (parent.InvokeRequired)
                parent.BeginInvoke(new Action<List<FXConsolidateOrderModel>>(ShowAlgoTradeSignalForm), SignalOrderList);
            else
                ShowAlgoTradeSignalForm(SignalOrderList);
        }

        private void ShowAlgoTradeSignalForm(List<FXConsolidateOrderModel> SignalOrderList)
        {
            // One signal form is shared by every wrapper; it is created on first use and kept on
            // the main form.
            if (Program.MainForm.AATSignalForm == null)
            {
                Program.MainForm.AATSignalForm = new FXAlgoTradeSignalForm();
            }
            var aatSignalForm = Program.MainForm.AATSignalForm;
            // The label is the algo name, two spaces, then the start time as year-month-day,
            // comma, 24-hour hours:minutes:seconds. Orders from the same algo and start time
            // therefore group under one name.
            string strategyName = string.Format("{0}  {1}", iGalvoFenFunction.AlgoName, iGalvoFenFunction.AlgoStartTime.ToString("yyyy-MM-dd,HH:mm:ss"));
            aatSignalForm.AddSignalOrders(SignalOrderList, this, strategyName);
            if (!aatSignalForm.Visible)
            {
                aatSignalForm.Show(Program.MainForm);
            }
        }

        #region OverrideFunction
        protected override bool GetInputParameters(System.Collections.Generic.IEnumerable<FieldInfo> inputParameters)
        {
            IDictionary<FieldInfo, MValue> dictionary = inputParameters.ToDictionary(f => f, f => ((MValue)f.GetValue(this.AlgoTradeProgram)));
            IDictionary<String, MValue> inputDictionary;
            // Invoke returns object, so the dialog's result is cast back; it is null when the user
            // cancels.
            if (this.parent.InvokeRequired)
                inputDictionary = (IDictionary<String, MValue>)this.parent.Invoke(new Func<IDictionary<FieldInfo, MValue>, IDictionary<String, MValue>>(this.PromptForEditInputParameter), dictionary);
            else
                inputDictionary = this.PromptForEditInputParameter(dictionary);

            // Only a confirmed dialog, which returns a non-null dictionary, lets the run proceed.
            if (inputDictionary != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Applies the dialog's run settings to the live function and copies the product, period
        /// and point onto the wrapper, so the next prompt pre-selects them.
        /// </summary>
        private void SetRunParameter(Dictionary<AlgoTradeLaunchFormV2.LiveTradeParameter, object> liveTradeData)
        {
            var function = (this.iGalvoFenFunction as AlgoTradeFunction);
            function.TradeMode = (int)liveTradeData[AlgoTradeLaunchFormV2.LiveTradeParameter.LiveTradeMode];
            var clientParams = (FXClientProductParam)liveTradeData[AlgoTradeLaunchFormV2.LiveTradeParameter.LiveTradeClientProductParam];
            function.SetSelectedProduct(clientParams);
            var period = (int)liveTradeData[AlgoTradeLaunchFormV2.LiveTradeParameter.LiveTradeChartInterval];
            var point = (int)liveTradeData[AlgoTradeLaunchFormV2.LiveTradeParameter.LiveTradeChartPoint];
            function.SetChartDetails(point, period);
            SelectedProductParam = clientParams;
            Period = period;
            Point = point;
            // The product value must actually be an FXClientProductParamModel for this cast to
            // succeed.
            Logger.Log(EventLogLevel.USER_TRACE, "LiveTradeClientProductParam:" + ((FXClientProductParamModel)clientParams).sDescription);
            Logger.Log(EventLogLevel.USER_TRACE, "LiveTradeChartInterval:" + period);
            Logger.Log(EventLogLevel.USER_TRACE, "LiveTradeChartPoint:" + point);
            Logger.Log(EventLogLevel.USER_TRACE, "LiveTradeMode:" + function.TradeMode);

            // Only market programs attach to a chart. Without a chosen chart, the run falls back
            // to BasicProgram mode, and Unload later acts on that mode.
            if (AlgoTradeRunMode == AlgoTradeProgramType.MarketProgram)
            {
                var form = (FXChartForm)liveTradeData[AlgoTradeLaunchFormV2.LiveTradeParameter.LiveTradeChartForm];
                if (form != null)
                {
                    HookedChartForm = form;
                    function.SetAlgoTradeHookedForm(form);
                    // This is an exact type comparison, so a subclass of FXAlgoExecutorForm does
                    // not get its selected chart updated.
                    if (parent.GetType() == typeof(FXAlgoExecutorForm))
                        ((FXAlgoExecutorForm)parent).SelectedChartForm = form;

                    // The custom indicator is bound to the chart that is current at launch, and
                    // only when the function has the indicator enabled.
                    if (function.bApplyCustomIndicator)
                        function.CustomIndicator.SetChart(form.GetCurrentChart());

                    function.SetFXChart(form.Chart);
                    Logger.Log(EventLogLevel.USER_TRACE, "LiveTradeChartForm:" + form.SelectedChartDesc());
                }
                else
                {
                    this.AlgoTradeRunMode = AlgoTradeProgramType.BasicProgram;
                }
            }
        }

        protected override IDictionary<String, MValue> PromptForEditInputParameter(IDictionary<FieldInfo, MValue> dictionary)
        {
            using (var form = new AlgoTradeLaunchFormV2(AlgoTradeRunMode))
            {
                IEnumerable<AlgoTradeInputParameter> inputParameters = dictionary.Select(kvp => new AlgoTradeInputParameter(kvp.Key.Name, kvp.Key.FieldType, kvp.Value));
                form.SetInputParameter(this.iGalvoFenFunction.AlgoName, inputParameters);
                if (SelectedProductParam != null)
                    form.SetSelectedProduct(SelectedProductParam);
                // A negative point or period means none has been chosen yet, so the dialog keeps
                // its own default.
                if (Point >= 0)
                    form.SetSelectedPoint(Point);
                if (Period >= 0)
                    form.SetSelectedInterval(Period);
                if (HookedChartForm != null)
                    form.SetSelectedChartForm(HookedChartForm);

                if (form.ShowDialog(parent) == DialogResult.OK)
                {
                    Dictionary<String, MValue> inputDict = form.BindingValues.ToDictionary(v => v.Variable, v => v.MValue);
                    // Inputs are written back before the run settings are applied, so
                    // SetRunParameter can change the run mode afterwards.
                    SetEditedInputParameters(dictionary, inputDict);
                    var liveTradeData = form.LiveTradeValues;
                    SetRunParameter(liveTradeData);
                    // The returned dictionary is non-null only on OK, which GetInputParameters
                    // treats as "inputs ready".
                    return inputDict;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// The base unload runs first, then the chart subscriptions are released for both the
        /// market and basic modes.
        /// </summary>
        public override void Unload()
        {
            base.Unload();
            if (this.AlgoTradeRunMode == AlgoTradeProgramType.MarketProgram 
                || this.AlgoTradeRunMode == AlgoTradeProgramType.BasicProgram)
                this.iGalvoFenFunction.requireProductChartUnsubsciptionByEA();
            // The hooked chart's Wrapper is cleared only when that chart is an FXChartForm in
            // market mode.
            if (this.AlgoTradeRunMode == AlgoTradeProgramType.MarketProgram && this.iGalvoFenFunction.HookedForm is FXChartForm)
                ((FXChartForm)this.iGalvoFenFunction.HookedForm).Wrapper = null;
        }
        #endregion
    }
}
