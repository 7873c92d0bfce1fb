// Stand-in for MS Chart (System.Windows.Forms.DataVisualization.Charting): the chart control. It lays
// out its chart areas, raises the paint and view events the project handles, and paints grids,
// strip lines, series (line, point, column, area, range, OHLC and candles) and axis labels with
// plain GDI+. Own code written from the project's callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Chart : Control, ISupportInitialize
    {
        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            ChartAreas = new ChartAreaCollection { Owner = this };
            Series = new SeriesCollection { Owner = this };
            Legends = new LegendCollection { Owner = this };
            Titles = new TitleCollection { Owner = this };
            BackColor = Color.White;
        }

        public ChartAreaCollection ChartAreas { get; private set; }
        public SeriesCollection Series { get; private set; }
        public LegendCollection Legends { get; private set; }
        public TitleCollection Titles { get; private set; }
        public Color BorderlineColor { get; set; }

        public event EventHandler<ChartPaintEventArgs> PrePaint;
        public event EventHandler<ChartPaintEventArgs> PostPaint;
        public event EventHandler Customize;
        public event EventHandler<ViewEventArgs> AxisViewChanging;
        public event EventHandler<ViewEventArgs> AxisViewChanged;
        public event EventHandler<CursorEventArgs> SelectionRangeChanging;
        public event EventHandler<CursorEventArgs> SelectionRangeChanged;

        private bool painting;

        /// <summary>
        /// Repaints after a change, except for changes made while painting (the paint and
        /// customize handlers adjust the areas every time), which would repaint for ever.
        /// </summary>
        internal void Changed()
        {
            if (!painting)
                Invalidate();
        }

        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>The chart area under a point, if any.</summary>
        public HitTestResult HitTest(int x, int y)
        {
            // Only chart areas are found here, so Series stays null and PointIndex stays -1. MS
            // Chart also reports the series and data point under the position.
            HitTestResult result = new HitTestResult();
            result.ChartArea = ChartAreas.FirstOrDefault(a => a.Visible && a.AreaRectangle().Contains(x, y));
            result.Object = result.ChartArea;
            return result;
        }

        /// <summary>Scrolls or zooms an area's X view, raising the view events as a user scroll does.</summary>
        internal void ChangeView(Axis axis, double position, double size)
        {
            ViewEventArgs args = new ViewEventArgs(axis, position, size);
            AxisViewChanging?.Invoke(this, args);
            axis.ScaleView.Zoom(args.NewPosition, args.NewPosition + args.NewSize);
            AxisViewChanged?.Invoke(this, args);
            SelectionRangeChanged?.Invoke(this, new CursorEventArgs(axis.Area, axis, args.NewPosition, args.NewPosition + args.NewSize));
        }

        /// <summary>
        /// MS Chart does not scroll an axis view on the mouse wheel by itself, but this stub does.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // The wheel scrolls a zoomed X view by a tenth of its size.
            ChartArea area = HitTest(e.X, e.Y).ChartArea;
            if (area == null || area.AlignedArea != null)
                return;
            Axis axis = area.AxisX;
            if (!axis.ScaleView.IsZoomed)
                return;
            double[] range = axis.Range();
            double step = Math.Max(1, Math.Round(axis.ScaleView.Size / 10)) * (e.Delta > 0 ? -1 : 1);
            double position = Math.Max(range[0], Math.Min(range[1] - axis.ScaleView.Size, axis.ScaleView.Position + step));
            ChangeView(axis, position, axis.ScaleView.Size);
        }

        private bool ownPaint;

        protected override void WndProc(ref Message m)
        {
            // WM_PAINT of the chart itself; a transparent child painting its background also
            // calls OnPaint, and that must not raise the paint events again.
            bool paint = m.Msg == 0x000F;
            if (paint)
                ownPaint = true;
            try
            {
                base.WndProc(ref m);
            }
            finally
            {
                if (paint)
                    ownPaint = false;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            bool raiseEvents = ownPaint || !Controls.Cast<Control>().Any();
            RectangleF[] before = ChartAreas.Select(area => area.PlotRectangle()).ToArray();
            painting = true;
            try
            {
                PaintChart(e, raiseEvents);
            }
            finally
            {
                painting = false;
            }
            base.OnPaint(e);

            // Paint handlers that moved the areas get one more paint with the new layout; the
            // layout settles, so this stops.
            if (raiseEvents && IsHandleCreated && !before.SequenceEqual(ChartAreas.Select(area => area.PlotRectangle())))
                BeginInvoke(new MethodInvoker(Invalidate));
        }

        /// <summary>
        /// Legends, titles, tick marks and scroll bars are never drawn in this stub. MS Chart draws
        /// them.
        /// </summary>
        private void PaintChart(PaintEventArgs e, bool raiseEvents)
        {
            Graphics g = e.Graphics;
            if (raiseEvents)
            {
                Customize?.Invoke(this, EventArgs.Empty);
                PrePaint?.Invoke(this, new ChartPaintEventArgs(this, this, g));
            }

            using (Brush back = new SolidBrush(BackColor))
                g.FillRectangle(back, ClientRectangle);

            foreach (ChartArea area in ChartAreas.ToList())
            {
                if (!area.Visible)
                    continue;
                PaintArea(g, area);
                if (raiseEvents)
                    PostPaint?.Invoke(this, new ChartPaintEventArgs(this, area, g));
            }

            if (raiseEvents)
                PostPaint?.Invoke(this, new ChartPaintEventArgs(this, this, g));
        }

        private static DashStyle Dash(ChartDashStyle style)
        {
            switch (style)
            {
                case ChartDashStyle.Dash: return DashStyle.Dash;
                case ChartDashStyle.DashDot: return DashStyle.DashDot;
                case ChartDashStyle.DashDotDot: return DashStyle.DashDotDot;
                case ChartDashStyle.Dot: return DashStyle.Dot;
                default: return DashStyle.Solid;
            }
        }

        private static Color Or(Color color, Color fallback)
        {
            return color.IsEmpty ? fallback : color;
        }

        private void PaintArea(Graphics g, ChartArea area)
        {
            RectangleF plot = area.PlotRectangle();
            if (plot.Width < 2 || plot.Height < 2)
                return;

            if (!area.BackColor.IsEmpty)
                using (Brush back = new SolidBrush(area.BackColor))
                    g.FillRectangle(back, plot);

            Axis x = area.AxisX, y = area.AxisY;
            double[] xView = x.ViewRange();
            double[] yView = y.ViewRange();
            double yInterval = y.Interval > 0 && (yView[1] - yView[0]) / y.Interval <= 50 ? y.Interval : NiceInterval(yView[1] - yView[0]);

            GraphicsState state = g.Save();
            g.SetClip(plot);

            // Grids: horizontal lines at the Y interval, vertical ones at the X custom labels.
            if (y.MajorGrid.Enabled)
                using (Pen pen = new Pen(y.MajorGrid.LineColor) { DashStyle = Dash(y.MajorGrid.LineDashStyle) })
                    for (double v = Math.Ceiling(yView[0] / yInterval) * yInterval; v <= yView[1]; v += yInterval)
                        g.DrawLine(pen, plot.Left, (float)y.ValueToPixelPosition(v), plot.Right, (float)y.ValueToPixelPosition(v));
            // Vertical grid lines follow the X custom labels only. MS Chart places them at the
            // axis interval.
            if (x.MajorGrid.Enabled)
                using (Pen pen = new Pen(x.MajorGrid.LineColor) { DashStyle = Dash(x.MajorGrid.LineDashStyle) })
                    foreach (CustomLabel label in LabelsOf(area))
                    {
                        float px = (float)x.ValueToPixelPosition((label.FromPosition + label.ToPosition) / 2);
                        g.DrawLine(pen, px, plot.Top, px, plot.Bottom);
                    }

            foreach (StripLine strip in x.StripLines.Concat(area.AxisX2.StripLines))
                PaintStrip(g, strip, x, plot);
            foreach (StripLine strip in y.StripLines.Concat(area.AxisY2.StripLines))
                PaintStrip(g, strip, y, plot);

            foreach (Series series in area.SeriesOnArea().ToList())
                PaintSeries(g, series, area, xView);

            g.Restore(state);

            using (Pen border = new Pen(Or(y.LineColor, ForeColor)))
                g.DrawRectangle(border, plot.X, plot.Y, plot.Width, plot.Height);

            // Price labels right of the plot, in the secondary axis' format.
            Axis labels = area.AxisY2;
            if (labels.Enabled != AxisEnabled.False && labels.LabelStyle.Enabled)
                using (Brush brush = new SolidBrush(labels.LabelStyle.ForeColor))
                    for (double v = Math.Ceiling(yView[0] / yInterval) * yInterval; v <= yView[1]; v += yInterval)
                    {
                        float py = (float)y.ValueToPixelPosition(v);
                        g.DrawString(v.ToString(labels.LabelStyle.Format), labels.LabelStyle.Font, brush, plot.Right + 3, py - 7);
                    }

            // Time labels below the plot, from the custom labels.
            if (x.LabelStyle.Enabled)
                using (Brush brush = new SolidBrush(x.LabelStyle.ForeColor))
                    foreach (CustomLabel label in LabelsOf(area))
                    {
                        double at = (label.FromPosition + label.ToPosition) / 2;
                        if (at < xView[0] || at > xView[1])
                            continue;
                        float px = (float)x.ValueToPixelPosition(at);
                        SizeF size = g.MeasureString(label.Text, x.LabelStyle.Font);
                        g.DrawString(label.Text, x.LabelStyle.Font, brush, px - size.Width / 2, plot.Bottom + 3 + label.RowIndex * size.Height);
                    }
        }

        private static System.Collections.Generic.IEnumerable<CustomLabel> LabelsOf(ChartArea area)
        {
            return area.AxisX.CustomLabels.Concat(area.AlignedArea == null ? Enumerable.Empty<CustomLabel>() : area.AlignedArea.AxisX.CustomLabels);
        }

        private static double NiceInterval(double span)
        {
            if (span <= 0 || double.IsNaN(span) || double.IsInfinity(span))
                return 1;
            double raw = span / 6;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double[] steps = { 1, 2, 2.5, 5, 10 };
            return steps.Select(s => s * magnitude).First(s => s >= raw);
        }

        private void PaintStrip(Graphics g, StripLine strip, Axis axis, RectangleF plot)
        {
            float a = (float)axis.ValueToPixelPosition(strip.IntervalOffset);
            float b = (float)axis.ValueToPixelPosition(strip.IntervalOffset + strip.StripWidth);
            if (strip.StripWidth > 0 && strip.BackColor.A > 0)
                using (Brush back = new SolidBrush(strip.BackColor))
                    g.FillRectangle(back, axis.IsVertical ? RectangleF.FromLTRB(plot.Left, Math.Min(a, b), plot.Right, Math.Max(a, b)) : RectangleF.FromLTRB(Math.Min(a, b), plot.Top, Math.Max(a, b), plot.Bottom));
            if (strip.BorderColor.A > 0)
                using (Pen pen = new Pen(strip.BorderColor, Math.Max(1, strip.BorderWidth)) { DashStyle = Dash(strip.BorderDashStyle) })
                {
                    if (axis.IsVertical)
                        g.DrawLine(pen, plot.Left, a, plot.Right, a);
                    else
                        g.DrawLine(pen, a, plot.Top, a, plot.Bottom);
                }
            if (!string.IsNullOrEmpty(strip.Text) && strip.ForeColor.A > 0)
                using (Brush brush = new SolidBrush(strip.ForeColor))
                {
                    if (axis.IsVertical)
                        g.DrawString(strip.Text, strip.Font, brush, plot.Left + 2, a - strip.Font.Height);
                    else
                        g.DrawString(strip.Text, strip.Font, brush, a + 2, plot.Top + 2);
                }
        }

        private void PaintSeries(Graphics g, Series series, ChartArea area, double[] xView)
        {
            Axis x = area.AxisX;
            Axis y = series.YAxisType == AxisType.Secondary ? area.AxisY2 : area.AxisY;
            Color seriesColor = Or(series.Color, ForeColor);
            double unit = Math.Abs(x.ValueToPixelPosition(1) - x.ValueToPixelPosition(0));
            double pointWidth;
            if (!double.TryParse(series["PointWidth"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out pointWidth))
                pointWidth = 0.8;
            float half = (float)Math.Max(1, unit * pointWidth / 2);

            PointF? last = null;
            using (Pen linePen = new Pen(seriesColor, Math.Max(1, series.BorderWidth)) { DashStyle = Dash(series.BorderDashStyle) })
                foreach (DataPoint p in series.Points)
                {
                    if (p.IsEmpty || p.XValue < xView[0] - 1 || p.XValue > xView[1] + 1)
                    {
                        last = null;
                        continue;
                    }
                    float px = (float)x.ValueToPixelPosition(p.XValue);
                    Func<int, float> py = k => (float)y.ValueToPixelPosition(p.YValues[Math.Min(k, p.YValues.Length - 1)]);
                    Color color = Or(p.Color, seriesColor);
                    switch (series.ChartType)
                    {
                        case SeriesChartType.Candlestick:
                        case SeriesChartType.Stock:
                            // High, low, open, close.
                            using (Pen pen = new Pen(color))
                            {
                                g.DrawLine(pen, px, py(0), px, py(1));
                                float top = Math.Min(py(2), py(3)), bottom = Math.Max(py(2), py(3));
                                if (series.ChartType == SeriesChartType.Stock)
                                {
                                    g.DrawLine(pen, px - half, py(2), px, py(2));
                                    g.DrawLine(pen, px, py(3), px + half, py(3));
                                }
                                else
                                    using (Brush body = new SolidBrush(color))
                                        g.FillRectangle(body, px - half, top, half * 2, Math.Max(1, bottom - top));
                            }
                            break;
                        case SeriesChartType.Column:
                        case SeriesChartType.Bar:
                            using (Brush body = new SolidBrush(color))
                            {
                                float zero = (float)y.ValueToPixelPosition(Math.Max(y.ViewRange()[0], 0));
                                g.FillRectangle(body, px - half, Math.Min(zero, py(0)), half * 2, Math.Abs(zero - py(0)));
                            }
                            break;
                        case SeriesChartType.Range:
                        case SeriesChartType.SplineRange:
                            using (Pen pen = new Pen(Color.FromArgb(128, color), Math.Max(1, half * 2)))
                                g.DrawLine(pen, px, py(0), px, py(1));
                            break;
                        case SeriesChartType.Point:
                        case SeriesChartType.FastPoint:
                            using (Brush dot = new SolidBrush(Or(p.MarkerColor, color)))
                                g.FillEllipse(dot, px - series.MarkerSize / 2f, py(0) - series.MarkerSize / 2f, series.MarkerSize, series.MarkerSize);
                            break;
                        case SeriesChartType.Area:
                            using (Brush fill = new SolidBrush(Color.FromArgb(96, color)))
                                g.FillRectangle(fill, px - (float)unit / 2, py(0), (float)unit, Math.Max(0, area.PlotRectangle().Bottom - py(0)));
                            goto default;
                        default:
                            PointF here = new PointF(px, py(0));
                            if (last.HasValue)
                                g.DrawLine(linePen, last.Value, here);
                            last = here;
                            break;
                    }
                }
        }
    }
}
