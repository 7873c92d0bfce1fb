/*
 * Drives the FXChart control inside a real, visible WinForms form. The constructor builds 120
 * hourly bars, binds them to the main pane as candles and to the first sub pane, then pumps
 * messages so that layout and painting finish before any test asserts. Tests reach private state
 * (the inner Chart container, labels, the draw layer) through reflection. They imitate the mouse
 * by invoking Control's protected On-methods on that container, at pixel points worked out from a
 * bar index and a price. xUnit builds a new instance for each test and disposes it afterwards, so
 * drawings and theme changes do not carry over, except for the static FXChartStyle.IsGreenUp,
 * which the theme test sets back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using zalviVo;
using zalviVo.ChartDrawing;
using zalviVo.Themes;
using Xunit;

namespace Lanvibex.Tests.Chart
{
    /// <summary>One hourly bar.</summary>
    internal class TestBar : FXChartData
    {
        /// <summary>
        /// Milliseconds since 1970-01-01. Timestamp returns this value and the label strings are
        /// built from it.
        /// </summary>
        private readonly long time;
        /// <summary>
        /// Not readonly, because the Update methods overwrite these values.
        /// </summary>
        private double open, high, low, close;

        public TestBar(long time, double open, double high, double low, double close)
        {
            this.time = time; this.open = open; this.high = high; this.low = low; this.close = close;
        }

        /// <summary>
        /// The DateTime has Unspecified kind and is used only for formatting the labels.
        /// </summary>
        private DateTime Date { get { return new DateTime(1970, 1, 1).AddMilliseconds(time); } }
        public override long Timestamp { get { return time; } }
        public override string TimestampDesc { get { return Date.ToString("HH:mm"); } }
        public override string FullTimestampDesc { get { return Date.ToString("yyyy/MM/dd HH:mm"); } }
        public override string DateDesc { get { return Date.ToString("MM/dd"); } }
        public override double? Open { get { return open; } }
        public override double? High { get { return high; } }
        public override double? Low { get { return low; } }
        public override double? Close { get { return close; } }
        public override string OpenDesc { get { return open.ToString("0.00000"); } }
        public override string HighDesc { get { return high.ToString("0.00000"); } }
        public override string LowDesc { get { return low.ToString("0.00000"); } }
        public override string CloseDesc { get { return close.ToString("0.00000"); } }
        /// <summary>
        /// The bar keeps no volume: Volume is always 0 and UpdateVolume ignores its argument.
        /// </summary>
        public override long Volume { get { return 0; } }
        public override void UpdateHigh(double value) { high = value; }
        public override void UpdateLow(double value) { low = value; }
        public override void UpdateOpen(double value) { open = value; }
        public override void UpdateClose(double value) { close = value; }
        public override void UpdateVolume(long value) { }
        /// <summary>
        /// Two bars count as equal when their timestamps match, whatever their prices.
        /// </summary>
        public override bool IsEqual(FXChartData other) { return other.Timestamp == time; }
    }

    public class FXChartTests : IDisposable
    {
        /// <summary>
        /// Bar i is Start plus i hours, so the tests turn times back into bar indexes through this
        /// offset, e.g. Start.AddHours(40) is bar 40.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 1, 2);
        private readonly Form form;
        private readonly FXChart chart;
        private readonly List<FXChartData> bars = new List<FXChartData>();

        public FXChartTests()
        {
            // A gentle zigzag: bar i opens at 1.1 + i/10000 and closes 3 points higher or lower.
            for (int i = 0; i < 120; i++)
            {
                // Example: bar 0 opens at 1.1000 and closes at 1.1003; bar 1 opens at 1.1001 and
                // closes at 1.0998.
                double open = 1.1 + i / 10000.0, close = open + (i % 2 == 0 ? 0.0003 : -0.0003);
                long time = (long)(Start.AddHours(i) - new DateTime(1970, 1, 1)).TotalMilliseconds;
                // High and low reach 0.0002 beyond the body, so bar 0 spans 1.0998 to 1.1005.
                bars.Add(new TestBar(time, open, Math.Max(open, close) + 0.0002, Math.Min(open, close) - 0.0002, close));
            }
            form = new Form { Width = 900, Height = 600 };
            chart = new FXChart { Dock = DockStyle.Fill };
            form.Controls.Add(chart);
            // The form is shown so that the chart gets a real size and handles. The pixel mapping
            // the mouse tests rely on depends on that.
            form.Show();
            chart.SetColorTheme(FXChartStyle.StyleTheme.LIGHT, true);
            // Both panes take the same bar list with Timestamp as the X field. The main pane is
            // keyed EURUSD and the first sub pane CLOSE.
            chart.SetDataSource(FXChartConst.MAIN_CHART, "EURUSD", bars, "Timestamp", 5, true, 4, Color.Empty, "EURUSD", 1, true, false);
            chart.SetDataSource(FXChartConst.SUB_CHART1, "CLOSE", bars, "Timestamp", 5, true, 4, Color.Empty, "Close", 1, true, false);
            Pump();
        }

        public void Dispose()
        {
            // Disposing the form also disposes the chart it contains.
            form.Dispose();
        }

        private void Pump()
        {
            // Refresh repaints at once, and DoEvents then runs any queued messages, so pending
            // layout and paint work is done before the next assert.
            chart.Refresh();
            Application.DoEvents();
        }

        private T Field<T>(string name)
        {
            // Reads a non-public instance field of the chart by name. A wrong name makes GetField
            // return null, and the call then throws.
            return (T)typeof(FXChart).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chart);
        }

        private System.Windows.Forms.DataVisualization.Charting.Chart Container
        {
            // The inner chart control that holds the chart areas and series, and that receives the
            // mouse events.
            get { return Field<System.Windows.Forms.DataVisualization.Charting.Chart>("chartContainer"); }
        }

        /// <summary>Raises a mouse event on the chart as the mouse itself would.</summary>
        private void Mouse(string what, Point at)
        {
            // Picks OnMouseDown, OnMouseMove, OnMouseUp or OnMouseClick by name and runs it on the
            // container, so its handlers fire without a real pointer. Each event reports the left
            // button, one click and no wheel turn.
            MethodInfo raise = typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic);
            raise.Invoke(Container, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
        }

        private Point PointOf(int bar, double price)
        {
            // Turns a bar index and a price into a pixel of the main pane, the inverse of
            // XIndexAtPixelValue and YValueAt.
            return chart.GetMainChartDetail().PixelPointAt(bar, price);
        }

        [Fact]
        public void T1_ShowsCandlesInAMainPaneAndASubPane()
        {
            var main = chart.GetMainChartDetail();
            var sub = chart.GetSubChart1();
            Assert.NotNull(sub);
            // Two areas: the main pane and SubChart1.
            Assert.Equal(2, Container.ChartAreas.Count);
            Assert.True(chart.IsCandleChart);
            Series series = Container.Series.First(s => s.ChartArea == FXChartConst.MAIN_CHART);
            Assert.Equal(SeriesChartType.Candlestick, series.ChartType);
            // One point for each bar in the main series.
            Assert.Equal(120, series.Points.Count);
            // The Y axis is fitted around all highs and lows, and the sub pane lies below the main one.
            Assert.True(main.ChartArea.AxisY.Minimum < bars.Min(b => b.Low.Value));
            Assert.True(main.ChartArea.AxisY.Maximum > bars.Max(b => b.High.Value));
            Assert.True(sub.GetChartBound().Top > main.GetChartBound().Bottom);
            // A pixel maps back to the price it was drawn for.
            Point p = PointOf(60, 1.106);
            // Three decimal places of tolerance allow for pixel rounding.
            Assert.Equal(1.106, main.YValueAt(p.Y), 3);
            Assert.Equal(60, main.XIndexAtPixelValue(p.X));
        }

        [Fact]
        public void T2_LatestPriceAndTimeLabels()
        {
            // Two updates in a row: the label must show only the last price, written with 5
            // digits.
            chart.SetLatestPrice(1.10500, 5);
            chart.SetLatestPrice(1.10600, 5);
            chart.SetLatestTime("2024/01/06 23:00", 400);
            Pump();
            Label price = Field<Label>("lblLatestPrice");
            Label time = Field<Label>("lblLatestTime");
            Assert.Equal("1.10600", price.Text);
            Assert.Equal("2024/01/06 23:00", time.Text);
            // The price label sits right of the chart.
            Assert.True(price.Visible);
            // The label's left edge must lie past the right edge of the main pane's bound.
            Assert.True(price.Left > chart.GetMainChartDetail().GetChartBound().Right);
        }

        [Fact]
        public void T3_ToolbarChartTypeGridCrosshairAndZoom()
        {
            chart.btnLine.PerformClick();
            Assert.True(chart.IsLineChart);
            Assert.Equal(SeriesChartType.Line, Container.Series.First(s => s.ChartArea == FXChartConst.MAIN_CHART).ChartType);
            chart.btnOHLC.PerformClick();
            // The OHLC button gives the Stock chart type.
            Assert.Equal(SeriesChartType.Stock, Container.Series.First(s => s.ChartArea == FXChartConst.MAIN_CHART).ChartType);

            // Grid and crosshair are toggles: each click flips the current state, whatever it was,
            // so the test compares against the state it read before.
            bool grid = chart.HorizontalGridEnabled;
            chart.btnHorizontalGrid.PerformClick();
            Assert.Equal(!grid, chart.HorizontalGridEnabled);
            // The toggle must reach the main pane's Y-axis major grid, not only the flag.
            Assert.Equal(!grid, chart.GetMainChartDetail().ChartArea.AxisY.MajorGrid.Enabled);
            bool cross = chart.CrossHairEnabled;
            chart.btnCrossHair.PerformClick();
            Assert.Equal(!cross, chart.CrossHairEnabled);

            // Zoom to the right shows the last bars only; zoom reset shows them all again.
            chart.ZoomToTheRight();
            var view = chart.GetMainChartDetail().ChartArea.AxisX.ScaleView;
            Assert.True(view.IsZoomed);
            // With 120 bars, zooming to the right starts the view at bar 50.
            Assert.Equal(50, view.ViewMinimum);
            chart.ZoomReset();
            // After a reset the view may start at or before 0, so the check is <= 0 rather than
            // equality.
            Assert.True(chart.GetMainChartDetail().ChartArea.AxisX.ScaleView.ViewMinimum <= 0);
        }

        [Fact]
        public void T4_EachToolDrawnByMouseIsSavedAndRestored()
        {
            var tools = new Dictionary<FXChartOnOffButton, FXChart.DrawingTool>
            {
                { chart.btnDrawTrendLine, FXChart.DrawingTool.TrendLine },
                { chart.btnDrawProjectedTrendLine, FXChart.DrawingTool.ProjectedTrendLine },
                { chart.btnDrawParallelLine, FXChart.DrawingTool.ParallelLine },
                { chart.btnDrawProjectedParallelLine, FXChart.DrawingTool.ProjectedParallelLine },
                { chart.btnDrawHorizontalLine, FXChart.DrawingTool.HorizontalLine },
                { chart.btnDrawArcs, FXChart.DrawingTool.ArcLine },
                { chart.btnDrawRetracementLine, FXChart.DrawingTool.RetracementLine },
                { chart.btnDrawFanLine, FXChart.DrawingTool.FanLine },
                { chart.btnDrawCycleLine, FXChart.DrawingTool.CycleLine },
            };
            foreach (var tool in tools)
            {
                // Counted afresh for each tool, since drawings from earlier tools stay on the
                // chart.
                int before = chart.AllDrawingDetails().Count;
                tool.Key.PerformClick();
                // The tool's name is the assert message, so a failure says which tool it was.
                Assert.True(chart.IsDrawingMode, tool.Value.ToString());
                // Press at bar 30, drag to bar 80 and release; parallel tools take a third click.
                Mouse("MouseDown", PointOf(30, 1.104));
                Mouse("MouseMove", PointOf(60, 1.106));
                Mouse("MouseUp", PointOf(80, 1.108));
                // A two-point tool has added its drawing by now. If nothing was added, the tool is
                // waiting for a third point, which the click at bar 50 supplies.
                if (chart.AllDrawingDetails().Count == before)
                {
                    Mouse("MouseDown", PointOf(50, 1.101));
                    Mouse("MouseUp", PointOf(50, 1.101));
                }
                Pump();
                // Exactly one new drawing per tool, whether it took two points or three.
                Assert.Equal(before + 1, chart.AllDrawingDetails().Count);

                FXChartDrawing drawn = chart.AllDrawingDetails().Last();
                Assert.Equal(tool.Value, drawn.DrawingTool);
                // Round trip through the text form: the restored drawing must keep the tool, the
                // pane, and each point's timestamp and price to 5 decimals.
                FXChartDrawing restored = FXChartDrawing.GetChartDrawingFromString(drawn.StringDescription(), FXChartStyle.StyleTheme.LIGHT);
                Assert.Equal(tool.Value, restored.DrawingTool);
                Assert.Equal(FXChartConst.MAIN_CHART, restored.ChartIdentifier);
                Assert.Equal(drawn.SelectedPoint.Select(p => p.Timestamp), restored.SelectedPoint.Select(p => p.Timestamp));
                Assert.Equal(drawn.SelectedPoint.Select(p => Math.Round(p.YValue, 5)), restored.SelectedPoint.Select(p => Math.Round(p.YValue, 5)));
            }
            // The first drawing's first point keeps the press price of 1.104, within 3 decimals.
            Assert.Equal(1.104, chart.AllDrawingDetails()[0].SelectedPoint[0].YValue, 3);

            // Restored drawings are drawn again on the chart; delete-all removes them.
            var saved = chart.AllDrawingDetails().Select(d => d.StringDescription()).ToList();
            chart.btnDeleteAllLine.PerformClick();
            Assert.Empty(chart.AllDrawingDetails());
            // The drawings are rebuilt from the saved strings and the main pane is redrawn, which
            // must bring back one drawing for each tool.
            chart.SetDrawingDetails(saved.Select(s => FXChartDrawing.GetChartDrawingFromString(s, FXChartStyle.StyleTheme.LIGHT)).ToList());
            chart.UpdateDrawing(FXChartConst.MAIN_CHART);
            Pump();
            Assert.Equal(tools.Count, chart.AllDrawingDetails().Count);
        }

        [Fact]
        public void T4b_CircleLineDrawnByMouseIsKept()
        {
            // The circle tool has no toolbar button; it is chosen through SetDrawingMode.
            chart.SetDrawingMode(FXChart.DrawingTool.CircleLine);
            // A real press is preceded by a move to the press point. Without it the cursor keeps
            // whatever the real pointer of the display last set: Mono cascades each new form, and
            // when the pointer happens to lie on the border between the two panes the cursor is
            // the resize hand, so the press starts a pane drag instead of the circle.
            Mouse("MouseMove", PointOf(30, 1.104));
            Mouse("MouseDown", PointOf(30, 1.104));
            Mouse("MouseMove", PointOf(60, 1.106));
            Mouse("MouseUp", PointOf(80, 1.108));
            Pump();
            // Single also checks that the circle is the only drawing; its two points come from the
            // press and the release.
            FXChartDrawing drawn = chart.AllDrawingDetails().Single();
            Assert.Equal(FXChart.DrawingTool.CircleLine, drawn.DrawingTool);
            Assert.Equal(2, drawn.SelectedPoint.Count);
            // The circle itself is on the draw layer, under the drawing's second identifier.
            var ids = (List<string>)drawn.GetType().GetProperty("DrawingIdentifierList").GetValue(drawn);
            // The draw layer must report the entry under ids[1] as visible.
            Assert.True(Field<zalviVo.Drawing.FXDrawLayerControl>("drawLayer").GetVisible(ids[1]));
        }

        [Fact]
        public void T5_ObjectApiCreatesSetsGetsMovesCountsAndDeletes()
        {
            // t1 and t2 fall on bars 20 and 70.
            DateTime t1 = Start.AddHours(20), t2 = Start.AddHours(70);
            // Pane 0 is the main pane. The trend line takes two time/price points and the
            // horizontal line one.
            Assert.True(chart.CreateChartGraphic("trend", FXChartEnumEx.ENUM_OBJECT.OBJ_TREND, 0, t1, 1.103, t2, 1.108));
            Assert.True(chart.CreateChartGraphic("level", FXChartEnumEx.ENUM_OBJECT.OBJ_HLINE, 0, t1, 1.105));
            Assert.Equal(2, chart.ObjectsTotal());
            Assert.True(chart.FindChartGraphic("trend") >= 0);

            Assert.True(chart.SetChartGraphicInteger("trend", FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_WIDTH, 3));
            // The trailing 0 on the getter is a point index, as with the 1 in the price getter
            // below.
            Assert.Equal(3, chart.GetChartGraphicInteger("trend", FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_WIDTH, 0));
            Assert.True(chart.SetChartGraphicString("trend", FXChartEnumEx.ENUM_OBJECT_PROPERTY_STRING.OBJPROP_TEXT, "support"));
            Assert.Equal("support", chart.GetChartGraphicString("trend", FXChartEnumEx.ENUM_OBJECT_PROPERTY_STRING.OBJPROP_TEXT));
            // Index 1 selects the trend's second point, so the price is the 1.108 it was created
            // with.
            Assert.Equal(1.108, chart.GetChartGraphicDouble("trend", FXChartEnumEx.ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_PRICE, 1), 5);

            // Through the script API a property set or read gives error 0, a missing object error 3.
            var script = new global::AlgoTrade.LiveTrade.AlgoTradeFunction();
            // The script-level functions work on this chart once it is set through SetFXChart.
            script.SetFXChart(chart);
            Assert.True((bool)script.SetChartGraphicString(0, "trend", 2, "resistance"));
            Assert.Equal(0, (int)script.GetLastExecuteError());
            var price = new global::AlgoTrade.Program.MDouble();
            // The price comes back through the ref MDouble; the return value only reports success.
            Assert.True((bool)script.GetChartGraphicDouble(0, "trend", 12, 1, ref price));
            Assert.Equal(0, (int)script.GetLastExecuteError());
            Assert.False((bool)script.SetChartGraphicString(0, "none", 2, "x"));
            Assert.Equal(3, (int)script.GetLastExecuteError());

            // Point 1 moves to bar 90 at 1.110. The time property then reads back as DateTime
            // ticks of bar 90's time, not as milliseconds.
            Assert.True(chart.MoveChartGraphic("trend", 1, Start.AddHours(90), 1.110));
            Assert.Equal(1.110, chart.GetChartGraphicDouble("trend", FXChartEnumEx.ENUM_OBJECT_PROPERTY_DOUBLE.OBJPROP_PRICE, 1), 3);
            Assert.Equal(new DateTime(1970, 1, 1).AddMilliseconds(bars[90].Timestamp).Ticks,
                chart.GetChartGraphicInteger("trend", FXChartEnumEx.ENUM_OBJECT_PROPERTY_INTEGER.OBJPROP_TIME, 1));

            Assert.True(chart.RemoveChartGraphic("trend"));
            // Only the horizontal line is left.
            Assert.Equal(1, chart.ObjectsTotal());
            Assert.True(chart.FindChartGraphic("trend") < 0);
        }

        [Fact]
        public void T5b_RemovingAPaneGivesItsHeightToThePanesThatStay()
        {
            // Adds a third pane with data and an empty fourth pane, SubChart3, before removing
            // one.
            chart.SetDataSource(FXChartConst.SUB_CHART2, "HIGH", bars, "Timestamp", 5, true, 4, Color.Empty, "High", 1, true, false);
            chart.AddNewChartDetail(FXChartConst.SUB_CHART3);
            // A drawing on the pane that goes goes with it, and the pane behind keeps its legend.
            Assert.True(chart.CreateChartGraphic("sub", FXChartEnumEx.ENUM_OBJECT.OBJ_HLINE, 1, Start.AddHours(20), 1.105));
            // The removal runs on a pool thread with a 5 second limit, so a hang fails the test
            // instead of blocking it.
            Assert.True(System.Threading.Tasks.Task.Run(() => chart.RemoveChartDetail(FXChartConst.SUB_CHART1)).Wait(5000));
            // The line drawn on pane 1 was removed with that pane, so no objects are left.
            Assert.Equal(0, chart.ObjectsTotal());
            object layer = typeof(FXChart).GetField("drawLayer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chart);
            var legends = (System.Collections.IDictionary)layer.GetType().GetField("dictLegends", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(layer);
            // The legend table still has a SubChart1 entry, now for the pane that moved up.
            Assert.True(legends.Contains(FXChartConst.SUB_CHART1));
            // Heights are read after the first removal so that the second removal can be measured
            // against them.
            float main = Container.ChartAreas[0].Position.Height, second = Container.ChartAreas[1].Position.Height;

            // The pane now named SubChart1 is the second area, whatever the order of the panes' table.
            chart.RemoveChartDetail(FXChartConst.SUB_CHART1);
            Assert.Equal(2, Container.ChartAreas.Count);
            // The main pane must gain half of the removed pane's height.
            Assert.Equal(main + second / 2, Container.ChartAreas[0].Position.Height, 3);
        }

        [Fact]
        public void T5c_ClickAndRedrawWithoutData()
        {
            zalviVo.ChartDetail.FXChartDetail clicked = null;
            // The handler keeps the chart detail the click landed in.
            chart.ChartDidClick += (c, e, detail) => clicked = detail;
            Mouse("MouseClick", PointOf(60, 1.106));
            Assert.Same(chart.GetMainChartDetail(), clicked);

            // Drawings stay when the main data is taken away, and redrawing them must not fail.
            Assert.True(chart.CreateChartGraphic("level", FXChartEnumEx.ENUM_OBJECT.OBJ_HLINE, 0, Start.AddHours(20), 1.105));
            // The main data goes while a drawing is still there. The only check is that
            // UpdateChartDrawingRange completes without throwing.
            chart.RemoveDataSource(FXChartConst.MAIN_CHART, "EURUSD");
            chart.UpdateChartDrawingRange();
        }

        [Fact]
        public void T6_TradeMarkersAreAddedUpdatedAndRemoved()
        {
            // Start plus 40 hours is bar 40, so the marker's point carries that bar's timestamp.
            Assert.True(chart.AddIndexPicture(Start.AddHours(40), 1.104, FXChartEnumEx.ENUM_TRADETYPE.OPEN_BUY, "order-1"));
            FXChartDrawing marker = chart.AllDrawingDetails().Single();
            Assert.Equal(FXChart.DrawingTool.OpenBuyTool, marker.DrawingTool);
            Assert.Equal(bars[40].Timestamp, marker.SelectedPoint[0].Timestamp);

            // Updating under the same key, order-1, changes the marker's type and moves it to bar
            // 45 instead of adding a second marker.
            Assert.True(chart.UpdateIndexPicture(Start.AddHours(45), 1.105, FXChartEnumEx.ENUM_TRADETYPE.SETTLE_SELL, "order-1"));
            marker = chart.AllDrawingDetails().Single();
            Assert.Equal(FXChart.DrawingTool.SettleSellTool, marker.DrawingTool);
            Assert.Equal(bars[45].Timestamp, marker.SelectedPoint[0].Timestamp);

            // Removing by the key leaves no drawings at all.
            Assert.True(chart.RemoveIndexPicture("order-1"));
            Assert.Empty(chart.AllDrawingDetails());
        }

        [Fact]
        public void T7_ChartImageForPrintAndSave()
        {
            // A non-public method, invoked with a width, a height and the symbol string.
            MethodInfo image = typeof(FXChart).GetMethod("GetChartImageWithSize", BindingFlags.Instance | BindingFlags.NonPublic);
            using (Bitmap bmp = (Bitmap)image.Invoke(chart, new object[] { 400, 300, "EURUSD" }))
            {
                Assert.Equal(new Size(400, 300), bmp.Size);
                // The image holds the chart: some pixels take the candles' up colour.
                Color up = FXChartStyle.GetUpColor(FXChartStyle.StyleTheme.LIGHT);
                bool found = false;
                for (int x = 0; x < bmp.Width && !found; x++)
                    for (int y = 0; y < bmp.Height && !found; y++)
                        found = bmp.GetPixel(x, y).ToArgb() == up.ToArgb();
                Assert.True(found);
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fxchart-test.png");
                // Saving without naming a format must yield a PNG file, which the reread checks
                // through its format GUID.
                bmp.Save(file);
                using (Image png = Image.FromFile(file))
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, png.RawFormat.Guid);
            }
        }

        [Fact]
        public void T8_LightAndDarkThemes()
        {
            chart.SetColorTheme(FXChartStyle.StyleTheme.DARK, true);
            Assert.Equal(FXChartStyle.ColorForKey(FXChartStyle.StyleTheme.DARK, "BgColor"), Container.BackColor);
            // The control itself takes a fixed dark grey, apart from the container's theme
            // background.
            Assert.Equal(Color.FromArgb(0x33, 0x33, 0x34).ToArgb(), chart.BackColor.ToArgb());
            // Series 0's first point whose fourth Y value is above its third must take the dark
            // theme's up colour.
            Assert.Equal(FXChartStyle.GetUpColor(FXChartStyle.StyleTheme.DARK), Container.Series[0].Points.First(p => p.YValues[3] > p.YValues[2]).Color);
            // Passing false turns green-up off, which the check below detects through GetUpColor
            // returning the down colour entry.
            chart.SetColorTheme(FXChartStyle.StyleTheme.LIGHT, false);
            Assert.Equal(Color.White.ToArgb(), chart.BackColor.ToArgb());
            // Green-up off: rising candles take the down colour entry.
            Assert.Equal(FXChartStyle.ColorForKey(FXChartStyle.StyleTheme.LIGHT, "DownColor"), FXChartStyle.GetUpColor(FXChartStyle.StyleTheme.LIGHT));
            // IsGreenUp is static and outlives this test, so it is set back to true for the tests
            // that follow.
            FXChartStyle.IsGreenUp = true;
        }
    }
}
