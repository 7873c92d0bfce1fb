/*
 * Keeps an ordered list of named shapes, text and images that a transparent overlay control paints
 * over a chart, along with a cross hair, a tooltip label and per-chart legend labels. The Draw*
 * methods add or update an item by identifier: under lockObj they copy the list, change the copy
 * and then swap the field to point at it. OnPaint and the lookup and setter methods read whatever
 * list the field points to, without the lock. PrepareToolTip, PrepareCrosshair and PrepareLegend
 * create the child labels and the legend dictionary, and they must run before the methods that use
 * those objects. Mouse hit tests fall through to the windows beneath.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanvibex;
using zalviVo.ChartDetail;
using zalviVo.Themes;
using jaldaNia;
using StyleTheme = zalviVo.Themes.FXChartStyle.StyleTheme;

namespace zalviVo.Drawing
{
    public class FXDrawLayerControl : UserControl
    {
        /// <summary>
        /// Value holder that groups a color, brush, pen and integer bounds.
        /// </summary>
        public struct drawRegion
        {
            public Color c;
            public Brush b;
            public Pen p;
            public int x;
            public int y;
            public int width;
            public int height;
        }

        /// <summary>
        /// Obtained once from CreateGraphics in the constructor; DrawCircles draws through this
        /// field rather than through a paint event's Graphics.
        /// </summary>
        private Graphics graphics;
        /// <summary>
        /// Painted in list order, so items added later are drawn over earlier ones. Writers replace
        /// the whole reference instead of changing the list in place.
        /// </summary>
        private List<FXDrawing> listDrawing;
        /// <summary>
        /// Serializes the copy-and-swap writers so that two concurrent additions cannot each copy
        /// the same old list and lose one item.
        /// </summary>
        private readonly object lockObj;
        private StyleTheme Theme;
        /// <summary>
        /// Used as the starting visibility for newly created legend labels.
        /// </summary>
        private bool isCrossHairVisible;

        public bool IsDrawingMode = false;

        /// <summary>
        /// Bounds of the most recently added arrow, which the MouseMove handler tests the cursor
        /// against.
        /// </summary>
        private Rectangle region;
        ToolTip tt = null;
        /// <summary>
        /// Fallback clip for items whose own drawRegion has zero width and zero height; set through
        /// ClipRegion.
        /// </summary>
        public Rectangle VisibleRect;

        /// <summary>
        /// Side length in pixels of the square hot-spot marker and of its hit-test area.
        /// </summary>
        private static readonly int HOT_SPOT_SIZE = 4;

        private Label lblToolTip = null;
        private Color tooltipBgColor;

        private Label lblHorizontal = null;
        private Label lblVertical = null;

        /// <summary>
        /// Replaces the stored pen color of the two cross-hair lines at paint time, so a theme
        /// change recolors them without updating their pens.
        /// </summary>
        private Color crossHairColor;

        private Color drawingColor;

        /// <summary>
        /// Legend labels grouped by chart identifier; each list runs in display order, top to
        /// bottom.
        /// </summary>
        private Dictionary<string, List<FXChartLegendLabel>> dictLegends;

        #region Constructor

        /// <summary>
        /// Sizes the control and turns on double-buffered user painting.
        /// SupportsTransparentBackColor must be set before BackColor is set to Transparent, because
        /// WinForms throws an ArgumentException for a transparent back color the control does not
        /// support.
        /// </summary>
        public FXDrawLayerControl(int width, int height, StyleTheme theme)
        {
            this.Width = width;
            this.Height = height;

            graphics = this.CreateGraphics();

            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            
            BackColor = Color.Transparent;
            
            Theme = theme;
            isCrossHairVisible = true;

            lockObj = new object();

            listDrawing = new List<FXDrawing>();
        }

        #endregion Constructor
        #region Method(s)

        /// <summary>
        /// Stores the new theme and rebuilds the tooltip label through PrepareToolTip. It then
        /// recolors the cross-hair labels only if PrepareCrosshair has created both, and recolors
        /// the legends only if PrepareLegend has created the dictionary. Cross-hair labels use the
        /// background color as text on a cross-hair-colored fill.
        /// </summary>
        public void UpdateColorTheme(StyleTheme theme)
        {
            Theme = theme;

            PrepareToolTip();

            crossHairColor = FXChartStyle.ColorForKey(Theme, "CrossHairColor");

            Color bg = FXChartStyle.ColorForKey(Theme, "BgColor");

            if (lblHorizontal != null && lblVertical != null)
            {
                lblHorizontal.ForeColor = bg;
                lblHorizontal.BackColor = crossHairColor;

                lblVertical.ForeColor = bg;
                lblVertical.BackColor = crossHairColor;
            }

            if (dictLegends != null)
            {
                foreach (var vals in dictLegends.Values)
                {
                    foreach (var val in vals)
                    {
                        val.UpdateColorTheme(Theme);
                    }
                }
            }
        }

        /// <summary>
        /// Message 132 is WM_NCHITTEST. Returning -1 (HTTRANSPARENT) sends mouse input to the
        /// window underneath, so the chart below still gets clicks and moves through this overlay.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 132) // WM_NCHITTEST
                m.Result = (IntPtr)(-1);
            else
                base.WndProc(ref m);
        }

        #endregion Method(s)

        #region Public Method

        /// <summary>
        /// Sets Visible on the first item whose identifier matches exactly. Nothing happens when no
        /// item matches, and no repaint is requested.
        /// </summary>
        public void SetVisible(string identifier, bool visible)
        {
            List<FXDrawing> list;
            list = listDrawing;

            foreach (FXDrawing item in list)
            {
                if (item.Identifier != identifier)
                    continue;

                item.Visible = visible;
                break;
            }
        }

        /// <summary>
        /// Same exact first-match rule as SetVisible, applied to the Valid flag; OnPaint skips any
        /// item with Valid set to false.
        /// </summary>
        public void SetValid(string identifier, bool valid)
        {
            List<FXDrawing> list;
            list = listDrawing;

            foreach(FXDrawing item in list)
            {
                if (item.Identifier != identifier)
                    continue;

                item.Valid = valid;
                break;
            }
        }

        /// <summary>
        /// Unlike SetVisible, this matches on a substring: it returns the flag of the first item
        /// whose identifier contains the argument. It returns false when no item matches.
        /// </summary>
        public bool GetVisible(string identifier)
        {
            List<FXDrawing> list;
            bool ret = false;
            list = listDrawing;

            foreach(FXDrawing item in list)
            {
                if(item.Identifier.Contains(identifier))
                {
                    ret = item.Visible;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Substring first-match lookup like GetVisible; it returns false when nothing matches.
        /// </summary>
        public bool GetValid(string identifier)
        {
            List<FXDrawing> list;
            bool ret = false;
            list = listDrawing;

            foreach(FXDrawing item in list)
            {
                if(item.Identifier.Contains(identifier))
                {
                    ret = item.Valid;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Draws each item that is both Visible and Valid, using a temporary pen built from the
        /// item's pen. The pen width is cast to int, so a width of 1.5 draws as 1. Each item is
        /// clipped to its own drawRegion, or to VisibleRect when that region is 0 by 0. Each item
        /// sits in its own try block, so one item that throws is logged and skipped while the rest
        /// still paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics;
            List<FXDrawing> list;

            base.OnPaint(e);

            graphics = e.Graphics;
            // Takes one snapshot of the list reference; a writer that swaps in a new list during
            // painting does not affect this loop.
            list = listDrawing;

            foreach (FXDrawing item in list)
            {
                if (item.Visible && item.Valid)
                {
                    try
                    {
                        Color color = item.drawPen.Color;
                        int width = (int)(item.drawPen.Width);

                        //need to change color of pen for custom drawing
                        if (item.Identifier == "CROSS_HAIR_HORIZONTAL"
                            || item.Identifier == "CROSS_HAIR_VERTICAL")
                        {
                            color = this.crossHairColor;
                        }

                        using (Pen pen = new Pen(color, width))
                        {
                            pen.DashStyle = item.drawPen.DashStyle;

                            var drawRegion = item.drawRegion;

                            Region region;
                            // A region with width 5 and height 0 still counts as set, because only
                            // 0 by 0 falls back to VisibleRect.
                            if (drawRegion.Width != 0 || drawRegion.Height != 0)
                            {
                                region = new Region(item.drawRegion);
                            }
                            else
                            {
                                region = new Region(VisibleRect);
                            }

                            // Replace discards the previous item's clip, so each item gets only
                            // its own region.
                            e.Graphics.SetClip(region, System.Drawing.Drawing2D.CombineMode.Replace);

                            item.Draw(graphics, pen);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(EventLogLevel.ERROR, "Error when on paint for draw layer control!!!", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the pen to the first item whose identifier matches exactly. It returns false when
        /// nothing matches or when UpdatePen throws, in which case the exception is logged.
        /// </summary>
        public bool SetPen(string identifier, Pen linePen)
        {
            bool result = false;
            
            try
            {
                List<FXDrawing> list = listDrawing;

                foreach(FXDrawing iter in list)
                {
                    if (iter.Identifier != identifier)
                        continue;

                    iter.UpdatePen(linePen);
                    result = true;
                    break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when setting pen for draw layer control!!!", e);
            }

            return result;
        }

        /// <summary>
        /// Changes the color on the matched item's own pen object, exact first match. Cross-hair
        /// lines still paint in crossHairColor whatever this sets.
        /// </summary>
        public bool SetPenColor(string identifier, Color clPen)
        {
            bool result = false;

            try{
                List<FXDrawing> list = listDrawing;
                foreach(FXDrawing iter in list)
                {
                    if (iter.Identifier == identifier)
                    {
                        iter.drawPen.Color = clPen;
                        result = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when setting pen color for draw layer control!!!", e);
            }

            return result;
        }

        /// <summary>
        /// Sets the width on the matched item's pen, exact first match; OnPaint truncates it to an
        /// int when it builds the drawing pen.
        /// </summary>
        public bool SetPenWidth(string identifier, int penwidth)
        {
            bool result = false;

            try
            {
                List<FXDrawing> list = listDrawing;
                foreach(FXDrawing iter in list)
                {
                    if (iter.Identifier == identifier)
                    {
                        iter.drawPen.Width = penwidth;
                        result = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when setting pen width for draw layer control!!!", e);
            }

            return result;
        }

        /// <summary>
        /// Matches by substring, so the first item whose identifier contains the argument gets the
        /// dash style.
        /// </summary>
        public bool SetPenStyle(string identifier, System.Drawing.Drawing2D.DashStyle style)
        {
            bool result = false;

            try
            {
                List<FXDrawing> list = listDrawing;
                foreach(FXDrawing iter in list)
                {
                    if (!iter.Identifier.Contains(identifier))
                        continue;

                    iter.drawPen.DashStyle = style;
                    result = true;
                    break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when setting pen style for draw layer control!!!", e);
            }

            return result;
        }

        /// <summary>
        /// The matched item is cast to FXDrawingText. If an item with this identifier is not text,
        /// the cast throws InvalidCastException, which is logged, and the method returns false. The
        /// same holds for the other SetText* methods below.
        /// </summary>
        public bool SetText(string identifier, string text)
        {
            bool result = false;

            try
            {
                List<FXDrawing> list = listDrawing;
                foreach(FXDrawing iter in list)
                {
                    if (iter.Identifier != identifier)
                        continue;

                    ((FXDrawingText)iter).UpdateText(text);
                    result = true;
                    break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when setting text for draw layer control!!!", e);
            }

            return result;
        }

        public bool SetTextFont(string identifier, Font textfont)
        {
            bool result = false;

            try
            {
                List<FXDrawing> list = listDrawing;
                foreach(FXDrawing iter in list)
                {
                    if (iter.Identifier != identifier)
                        continue;

                    ((FXDrawingText)iter).UpdateTextFont(textfont);
                    result = true;
                    break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when setting text font for draw layer control!!!", e);
            }

            return result;
        }

        public bool SetTextColor(string identifier, SolidBrush textbrush)
        {
            bool result = false;

            try
            {
                List<FXDrawing> list = listDrawing;
                foreach(FXDrawing iter in list)
                {
                    if (iter.Identifier != identifier)
                        continue;

                    ((FXDrawingText)iter).UpdateTextBrush(textbrush);
                    result = true;
                    break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when setting text color for draw layer control!!!", e);
            }

            return result;
        }

        public bool SetTextFormat(string identifier, StringFormat textformat)
        {
            bool result = false;

            try
            {
                List<FXDrawing> list = listDrawing;
                foreach(FXDrawing iter in list)
                {
                    if (iter.Identifier != identifier)
                        continue;

                    ((FXDrawingText)iter).UpdateTextFormat(textformat);
                    result = true;
                    break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when setting text format for draw layer control!!!", e);
            }

            return result;
        }

        public bool SetTextLayout(string identifier, Rectangle textlayout)
        {
            bool result = false;

            try{
                List<FXDrawing> list = listDrawing;
                foreach(FXDrawing iter in list)
                {
                    if (iter.Identifier != identifier)
                        continue;

                    ((FXDrawingText)iter).UpdateTextLayout(textlayout);
                    result = true;
                    break;
                }
            }
            catch (Exception e)
            {
                Logger.Log(EventLogLevel.ERROR, "Error when setting text layout for draw layer control!!!", e);
            }

            return result;
        }

        /// <summary>
        /// Draws a fixed 20 by 20 green ellipse at (25, 25) with the constructor's Graphics, so the
        /// result is not kept by the paint cycle.
        /// </summary>
        public void DrawCircles(Graphics graphics)
        {
            using (Brush backgroundBrush = new SolidBrush(Color.Red))
            using (Pen outlineBorder = new Pen(Color.Green, 3))
            {
                this.graphics.DrawEllipse(outlineBorder, 25, 25, 20, 20);
            }
        }

        /// <summary>
        /// Add a rectangle to drawing's list.
        /// </summary>
        /// <param name="useColor">Specify the color which will be used to draw the rectangle (can be something like drawingColor).</param>
        public void DrawRectangle(string identifier, int x, int y, int width, int height,
            Color? useColor = null, bool drawNow = true)
        {
            // A null useColor leaves the rectangle transparent.
            Color color = Color.Transparent;

            if (useColor != null)
                color = useColor.Value;

            bool isUpdate = false;
            lock (lockObj)
            {
                // The change is made on a copy. The copy is published only when a new item is
                // added; an update changes the shared item in place and the copy is thrown away.
                List<FXDrawing> listPlaceHolder = new List<FXDrawing>(listDrawing);
                foreach (FXDrawing iter in listPlaceHolder)
                {
                    // The type test is exact, so an item of another or derived type with the same
                    // identifier does not match. A new rectangle is then added next to it, leaving
                    // two items with one identifier.
                    if ((iter.GetType() == typeof(FXDrawingRectangleEX))
                        && (iter.Identifier == identifier))
                    {
                        ((FXDrawingRectangleEX)iter).Update(new Point(x, y), new Size(width, height), color);
                        isUpdate = true;
                        break;
                    }
                }

                if (isUpdate == false)
                {
                    listPlaceHolder.Add(new FXDrawingRectangleEX(identifier, color, new Point(x, y), new Size(width, height)));
                    listDrawing = listPlaceHolder;
                }
            }

            if (drawNow)
                this.Invalidate();
        }

        /// <summary>
        /// Adds or updates the FXDrawingLine with this identifier. With no draw region, OnPaint
        /// clips it to VisibleRect. drawNow is false when the caller batches several changes before
        /// one Invalidate.
        /// </summary>
        public void DrawLine(string identifier, int x1, int y1, int x2, int y2, bool drawNow)
        {
            bool isUpdate = false;
            lock (lockObj)
            {
                List<FXDrawing> listPlaceHolder = new List<FXDrawing>(listDrawing);
                foreach (FXDrawing iter in listPlaceHolder)
                {
                    if ((iter.GetType() == typeof(FXDrawingLine))
                        && (iter.Identifier == identifier))
                    {
                        ((FXDrawingLine)iter).Update(x1, y1, x2, y2);
                        isUpdate = true;
                        break;
                    }
                }

                if (isUpdate == false)
                {
                    listPlaceHolder.Add(new FXDrawingLine(identifier, x1, y1, x2, y2));
                    listDrawing = listPlaceHolder;
                }
            }

            if (drawNow)
                this.Invalidate();
        }

        /// <summary>
        /// Same add-or-update as the other DrawLine overload, but it stores a draw region that
        /// OnPaint uses as the clip instead of VisibleRect.
        /// </summary>
        public void DrawLine(string identifier, int x1, int y1, int x2, int y2, Rectangle drawRegion, bool drawNow)
        {
            bool isUpdate = false;
            lock (lockObj)
            {
                List<FXDrawing> listPlaceHolder = new List<FXDrawing>(listDrawing);
                foreach (FXDrawing iter in listPlaceHolder)
                {
                    if ((iter.GetType() == typeof(FXDrawingLine))
                        && (iter.Identifier == identifier))
                    {
                        ((FXDrawingLine)iter).Update(x1, y1, x2, y2, drawRegion);
                        isUpdate = true;
                        break;
                    }
                }

                if (isUpdate == false)
                {
                    listPlaceHolder.Add(new FXDrawingLine(identifier, x1, y1, x2, y2, drawRegion));
                    listDrawing = listPlaceHolder;
                }
            }

            if (drawNow)
                this.Invalidate();
        }

        /// <summary>
        /// Adds or updates an FXDrawingArrow with its own width, color, clip region and a flag for
        /// which end carries the head. The tooltip and hover region are set only when the arrow is
        /// new, so updating an existing arrow leaves the hover region where the newest arrow was
        /// created.
        /// </summary>
        public void DrawArrow(string identifier, int x1, int y1, int x2, int y2, float width,
            Color color, Rectangle drawRegion, bool drawNow, bool bArrowPlacedAtEnd)
        {
            bool isUpdate = false;
            lock (lockObj)
            {
                List<FXDrawing> listPlaceHolder = new List<FXDrawing>(listDrawing);
                {
                    foreach (FXDrawing iter in listPlaceHolder)
                    {
                        if ((iter.GetType() == typeof(FXDrawingArrow))
                            && (iter.Identifier == identifier))
                        {
                            ((FXDrawingArrow)iter).Update(x1, y1, x2, y2, width, color, drawRegion, bArrowPlacedAtEnd);
                            isUpdate = true;
                            break;
                        }
                    }

                    if (isUpdate == false)
                    {
                        tt = new ToolTip();
                        region = drawRegion;

                        listPlaceHolder.Add(new FXDrawingArrow(identifier, x1, y1, x2, y2, width, color, drawRegion, bArrowPlacedAtEnd));
                        listDrawing = listPlaceHolder;
                    }
                }
            }

            if (drawNow)
                this.Invalidate();
        }

        /// <summary>
        /// Shows a fixed tooltip while the cursor is inside the stored arrow region and hides it
        /// otherwise. It relies on DrawArrow having created tt.
        /// </summary>
        private void FXDrawLayerControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (region.Contains(e.X, e.Y))
            {
                tt.Show("Hi!", this, e.X, e.Y);
            }
            else
            {
                tt.Hide(this);
            }
        }

        /// <summary>
        /// The sweep is 180 degrees for an arc and 360 for CircleLine. For example, startAngle 90
        /// with ArcLine spans 90 to 270 degrees. The angle is recomputed on every call, so
        /// switching the tool on an update also switches the sweep.
        /// </summary>
        public void DrawArc(string identifier, int centerX, int centerY, int width, int height, int startAngle, Rectangle rect, bool drawNow,
            FXChart.DrawingTool tool = FXChart.DrawingTool.ArcLine)
        {
            int sweepAngle = 180;

            if (tool == FXChart.DrawingTool.CircleLine)
            {
                sweepAngle = 360;
            }

            bool isUpdate = false;
            lock (lockObj)
            {
                List<FXDrawing> listPlaceHolder = new List<FXDrawing>(listDrawing);

                foreach (FXDrawing iter in listPlaceHolder)
                {
                    if ((iter.GetType() == typeof(FXDrawingArc))
                        && (iter.Identifier == identifier))
                    {
                        ((FXDrawingArc)iter).Update(centerX, centerY, width, height, startAngle, sweepAngle, rect);
                        isUpdate = true;
                        break;
                    }
                }

                if (isUpdate == false)
                {
                    listPlaceHolder.Add(new FXDrawingArc(identifier, centerX, centerY, width, height, startAngle, sweepAngle, rect));
                    listDrawing = listPlaceHolder;
                }
            }

            if (drawNow)
                this.Invalidate();
        }

        /// <summary>
        /// Adds or updates text anchored at a point. It does not repaint unless drawNow is passed,
        /// because drawNow defaults to false here.
        /// </summary>
        public void DrawString(string identifier, float x, float y, string text, Font textfont, Brush drawbrush, StringFormat textformat,
            Rectangle region, bool drawNow = false)
        {
            bool isUpdate = false;
            lock (lockObj)
            {
                List<FXDrawing> listPlaceHolder = new List<FXDrawing>(listDrawing);

                foreach (FXDrawing iter in listPlaceHolder)
                {
                    if ((iter.GetType() == typeof(FXDrawingText))
                        && (iter.Identifier == identifier))
                    {
                        ((FXDrawingText)iter).Update(x, y, text, textfont, drawbrush, textformat, region);
                        isUpdate = true;
                        break;
                    }
                }

                if (isUpdate == false)
                {
                    listPlaceHolder.Add(new FXDrawingText(identifier, x, y, text, textfont, drawbrush, textformat, region));
                    listDrawing = listPlaceHolder;
                }
            }

            if (drawNow)
                this.Invalidate();
        }

        /// <summary>
        /// Adds or updates text laid out in a rectangle and rotated by angle. It shares the
        /// identifier space and the exact FXDrawingText type test with the point-based overload.
        /// </summary>
        public void DrawString(string identifier, Rectangle layout, string text, float angle, Font textfont, Brush drawbrush, StringFormat textformat,
            Rectangle region, bool drawNow = false)
        {
            bool isUpdate = false;
            lock (lockObj)
            {
                List<FXDrawing> listPlaceHolder = new List<FXDrawing>(listDrawing);

                foreach (FXDrawing iter in listPlaceHolder)
                {
                    if ((iter.GetType() == typeof(FXDrawingText))
                        && (iter.Identifier == identifier))
                    {
                        ((FXDrawingText)iter).Update(layout, text, angle, textfont, drawbrush, textformat, region);
                        isUpdate = true;
                        break;
                    }
                }

                if (isUpdate == false)
                {
                    listPlaceHolder.Add(new FXDrawingText(identifier, layout, text, angle, textfont, drawbrush, textformat, region));
                    listDrawing = listPlaceHolder;
                }
            }

            if (drawNow)
                this.Invalidate();
        }

        /// <summary>
        /// Adds or updates an FXDrawingPic chosen by the drawing tool, with an image rectangle and
        /// a draw region. It does not repaint by default.
        /// </summary>
        public void DrawImage(string identifier, FXChart.DrawingTool drawingType, Rectangle imageSize, Rectangle drawingRegion, bool drawNow = false)
        {
            bool isUpdate = false;
            lock (lockObj)
            {
                List<FXDrawing> listPlaceHolder = new List<FXDrawing>(listDrawing);

                foreach (FXDrawing iter in listPlaceHolder)
                {
                    if ((iter.GetType() == typeof(FXDrawingPic))
                        && (iter.Identifier == identifier))
                    {
                        ((FXDrawingPic)iter).Update(drawingType, imageSize, drawingRegion);
                        isUpdate = true;
                        break;
                    }
                }

                if (isUpdate == false)
                {
                    listPlaceHolder.Add(new FXDrawingPic(identifier, drawingType, imageSize, drawingRegion));
                    listDrawing = listPlaceHolder;
                }
            }

            if (drawNow)
                this.Invalidate();
        }

        /// <summary>
        /// Setting a rectangle to avoid drawing in overlapped space.
        /// </summary>
        public void ClipRegion(Rectangle rect)
        {
            this.VisibleRect = rect;
        }

        /// <summary>
        /// Returns the identifier of the first hot-spot marker (exact type FXDrawRectangle) whose
        /// small square contains the point, or null. HOT_SPOT_SIZE / 2 is 2, so a marker at (10,
        /// 10) tests the rectangle from (8, 8) of size 4 by 4. Rectangle.Contains includes the left
        /// and top edges and excludes the right and bottom, so x from 8 to 11 hits.
        /// </summary>
        public string IsOnHotSpot(Point mousePoint)
        {
            string ret = null;
            List<FXDrawing> list;

            list = listDrawing;

            foreach (FXDrawing iter in list)
            {
                if (iter.GetType() != typeof(FXDrawRectangle))
                    continue;

                FXDrawRectangle rect = (FXDrawRectangle)iter;
                Rectangle hotspot = new Rectangle(new Point(rect.Point1.X - (HOT_SPOT_SIZE / 2), rect.Point1.Y - (HOT_SPOT_SIZE / 2)),
                    new Size(HOT_SPOT_SIZE, HOT_SPOT_SIZE));
                
                if (hotspot.Contains(mousePoint))
                {
                    ret = rect.Identifier;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Adds or moves a hot-spot marker of fixed size HOT_SPOT_SIZE at (x1, y1) with a bounding
        /// rectangle. IsOnHotSpot tests against the same point.
        /// </summary>
        public void DrawHotSpot(string identifier, int x1, int y1, Rectangle bound, bool drawNow)
        {
            bool isUpdate = false;
            lock (lockObj)
            {
                List<FXDrawing> listPlaceHolder = new List<FXDrawing>(listDrawing);
                foreach (FXDrawing iter in listPlaceHolder)
                {
                    if (iter.GetType() != typeof(FXDrawRectangle))
                        continue;

                    if (iter.Identifier != identifier)
                        continue;

                    ((FXDrawRectangle)iter).UpdatePoint(new Point(x1, y1), bound);
                    isUpdate = true;
                    break;
                }

                if (isUpdate == false)
                {
                    listPlaceHolder.Add(new FXDrawRectangle(identifier,
                        new Point(x1, y1), new Size(HOT_SPOT_SIZE, HOT_SPOT_SIZE), bound));
                    listDrawing = listPlaceHolder;
                }
            }

            if (drawNow)
                this.Invalidate();
        }

        /// <summary>
        /// Unlike the other lookups it does not stop at the first match: it keeps scanning and
        /// returns the last item with this identifier, or null.
        /// </summary>
        private FXDrawing GetDrawing(string identifier)
        {
            FXDrawing ret = null;

            List<FXDrawing> list = listDrawing;

            foreach (FXDrawing iter in list)
            {
                if (iter.Identifier != identifier)
                    continue;

                ret = iter;
            }

            return ret;
        }

        /// <summary>
        /// This function specifically only for cross-hair drawing as it would only be view-able if found.
        /// </summary>
        public bool ChangeDrawingName(string identifier, string newIdentifier)
        {
            bool ret = false;

            List<FXDrawing> list = listDrawing;
            foreach (FXDrawing item in list)
            {
                if (item.Identifier != identifier)
                    continue;

                item.ModifyIdentifier(newIdentifier);
                ret = true;
                break;
            }

            return ret;
        }

        public void SetDrawingMode(bool isDrawingMode)
        {
            this.IsDrawingMode = isDrawingMode;
        }

        /// <summary>
        /// This function used specifically for avoiding Cross-hair
        /// in drawing list.
        /// </summary>
        public void RemoveDrawing(string drawingIdentifier)
        {
            FXDrawing placeHolder = null;

            lock (lockObj)
            {
                List<FXDrawing> listPlaceHolder = new List<FXDrawing>(listDrawing);
                foreach (FXDrawing iter in listPlaceHolder)
                {
                    if (iter.Identifier == drawingIdentifier)
                    {
                        placeHolder = iter;
                        break;
                    }
                }

                if (placeHolder != null)
                {
                    listPlaceHolder.Remove(placeHolder);
                    listDrawing = listPlaceHolder;
                }
            }
        }

        /// <summary>
        /// Prepare a label to handle tooltip drawing
        /// </summary>
        public void PrepareToolTip()
        {
            // Text uses the theme foreground color on the theme background color.
            Color fg = FXChartStyle.ColorForKey(Theme, "FgColor");
            tooltipBgColor = FXChartStyle.ColorForKey(Theme, "BgColor");

            // Each call makes and adds a new label; UpdateColorTheme calls this too, so any
            // earlier tooltip label is taken out of Controls and disposed first.
            if (lblToolTip != null)
            {
                this.Controls.Remove(lblToolTip);
                lblToolTip.Dispose();
            }

            lblToolTip = new Label();
            lblToolTip.AutoSize = true;
            lblToolTip.Text = "";

            lblToolTip.BackColor = tooltipBgColor;
            lblToolTip.ForeColor = fg;
            lblToolTip.Visible = true;

            this.Controls.Add(lblToolTip);
        }

        /// <summary>
        /// Show or hide the tool tip
        /// </summary>
        public void SetToolTipVisible(bool visible)
        {
            lblToolTip.Visible = visible;
        }

        /// <summary>
        /// Draw ToolTip on screen based on point position of cross hair on chart area.
        /// </summary>
        public void DrawToolTip(Point point, Rectangle bound, string ToolTip)
        {
            if (!lblToolTip.Visible)
            {
                lblToolTip.Visible = true;
            }

            lblToolTip.Text = ToolTip;

            int x;
            int y;

            if (point.X + lblToolTip.Width + 5 > bound.Width)
            {
                x = bound.Width - lblToolTip.Width;
            }
            else
            {
                x = point.X + 5;
            }

            if (point.Y + lblToolTip.Height + 5 > bound.Height)
            {
                y = bound.Height - lblToolTip.Height;
            }
            else
            {
                y = point.Y + 5;
            }

            lblToolTip.Location = new Point(x, y);
        }

        /// <summary>
        /// Prepare the control for drawing crosshair label.
        /// </summary>
        public void PrepareCrosshair()
        {
            crossHairColor = FXChartStyle.ColorForKey(Theme, "CrossHairColor");
            Color bg = FXChartStyle.ColorForKey(Theme, "BgColor");
            drawingColor = FXChartStyle.ColorForKey(Theme, "DrawingColor");

            lblHorizontal = new Label();
            lblHorizontal.AutoSize = true;
            lblHorizontal.Text = "";

            lblHorizontal.BackColor = crossHairColor;
            lblHorizontal.ForeColor = bg;
            this.Controls.Add(lblHorizontal);

            lblVertical = new Label();
            lblVertical.AutoSize = true;
            lblVertical.Text = "";

            lblVertical.BackColor = crossHairColor;
            lblVertical.ForeColor = bg;
            lblVertical.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(lblVertical);
        }

        /// <summary>
        /// Draw cross hair that follows mouse cursor movement
        /// </summary>
        public void DrawCrossHair(Point point, Rectangle bound, string horizontalTag, string verticalTag, bool drawNow)
        {
            if (!bound.Contains(point))
                return;

            DrawLine("CROSS_HAIR_HORIZONTAL", bound.Left, point.Y, bound.Right, point.Y, drawNow);
            DrawLine("CROSS_HAIR_VERTICAL", point.X, bound.Top, point.X, bound.Bottom, drawNow);

            lblHorizontal.Text = horizontalTag;

            System.Drawing.Size size = lblHorizontal.Size;

            lblHorizontal.Location = new Point(bound.Right + 3, point.Y - size.Height / 2);

            int x;

            lblVertical.Text = verticalTag;
            // Centers the label on the cursor column and clamps it at the left edge. For example,
            // point.X 10 with a label width of 40 gives -10, which becomes 0.
            x = point.X - lblVertical.Size.Width / 2;

            if (x < 0)
                x = 0;
            
            lblVertical.Location = new Point(x, bound.Bottom + 3);
        }

        /// <summary>
        /// Update cross hair text.
        /// </summary>
        public void UpdateCrossHairText(string horizontalTag, string verticalTag)
        {
            lblVertical.Text = "";
            lblHorizontal.Text = "";
        }

        /// <summary>
        /// Rebuilds the cursor point from the existing lines: X comes from the vertical line and Y
        /// from the horizontal one. It then redraws them in the new bound with the current label
        /// text. Nothing happens if either line has not been drawn yet.
        /// </summary>
        public void UpdateCrossHairBoundary(Rectangle bound)
        {
            FXDrawingLine horizontal = (FXDrawingLine)GetDrawing("CROSS_HAIR_HORIZONTAL");
            FXDrawingLine vertical = (FXDrawingLine)GetDrawing("CROSS_HAIR_VERTICAL");

            if ((horizontal != null) && (vertical != null))
            {
                Point pt = new Point(vertical.Point1.X, horizontal.Point1.Y);
                DrawCrossHair(pt, bound, lblHorizontal.Text, lblVertical.Text, true);
            }
        }
        
        /// <summary>
        /// Set cross hair visibility
        /// </summary>
        public void SetCrossHairVisible(bool visible)
        {
            this.isCrossHairVisible = visible;
            lblHorizontal.Visible = visible;
            lblVertical.Visible = visible;

            SetVisible("CROSS_HAIR_HORIZONTAL", visible);
            SetVisible("CROSS_HAIR_VERTICAL", visible);
            SetLegendTextVisible(true);
            this.Invalidate();
        }

        #endregion Public Method

        #region Legend

        /// <summary>
        /// Creates a new, empty dictionary and replaces any earlier one. It must run before any
        /// other legend method, since those read dictLegends without a null check.
        /// </summary>
        public void PrepareLegend()
        {
            dictLegends = new Dictionary<string, List<FXChartLegendLabel>>();
        }

        /// <summary>
        /// Finds or creates the list for the chart, then looks for a label whose Tag, compared as a
        /// string, equals legendIdentifier. An existing label gets new text and keeps its position.
        /// A new label takes the cross-hair visibility, is added to Controls, goes to the end of
        /// the list, and then the list is restacked.
        /// </summary>
        public void AddLegendForChartDetail(FXChartDetail cd, string legendIdentifier, List<FXLegendText> legendText)
        {
            List<FXChartLegendLabel> allLegends;
            if (!dictLegends.TryGetValue(cd.chartIdentifier, out allLegends))
            {
                allLegends = new List<FXChartLegendLabel>();
                dictLegends[cd.chartIdentifier] = allLegends;
            }

            bool isFound = false;
            foreach (FXChartLegendLabel cl in allLegends)
            {
                if ((string)cl.Tag == legendIdentifier)
                {
                    cl.SetLegend(legendText);
                    isFound = true;
                    break;
                }
            }

            if (!isFound)
            {
                FXChartLegendLabel newLegend = new FXChartLegendLabel(cd.chartIdentifier, legendIdentifier, this.Theme);
                newLegend.SetLegend(legendText);
                newLegend.Visible = this.isCrossHairVisible;
                this.Controls.Add(newLegend);

                allLegends.Add(newLegend);

                UpdateLegendPosition(cd);
            }
        }

        /// <summary>
        /// Stacks the chart's labels from PlotMinXY offset by (5, 5), each label below the previous
        /// one by its height. For example, with a plot origin of (50, 20) and heights 15 and 18,
        /// the labels go to (55, 25) and (55, 40), and a third would go to (55, 58).
        /// </summary>
        public void UpdateLegendPosition(FXChartDetail cd)
        {
            if (cd == null)
                return;

            List<FXChartLegendLabel> allLegends;
            if (dictLegends.TryGetValue(cd.chartIdentifier, out allLegends))
            {
                Point pt = cd.PlotMinXY;

                int x = pt.X + 5;
                int y = pt.Y + 5;

                for (int i = 0; i < allLegends.Count; i++)
                {
                    FXChartLegendLabel item = allLegends[i];
                    item.Location = new Point(x, y);
                    y += item.Height;
                }
            }
        }

        /// <summary>
        /// Returns early when no chart has legends. Tags are collected into a separate list first,
        /// because RemoveLegend(cd, id) removes from allLegends, and changing that list during its
        /// own foreach would throw. The chart's key is then dropped.
        /// </summary>
        public void RemoveLegend(FXChartDetail cd)
        {
            if (this.dictLegends.Count <= 0)
                return;

            List<FXChartLegendLabel> allLegends;
            if (dictLegends.TryGetValue(cd.chartIdentifier, out allLegends))
            {
                List<string> allIdentifiers = new List<string>();
                foreach (FXChartLegendLabel item in allLegends)
                {
                    allIdentifiers.Add((string)item.Tag);
                }

                foreach (string item in allIdentifiers)
                {
                    RemoveLegend(cd, item);
                }

                dictLegends.Remove(cd.chartIdentifier);
            }
        }

        /// <summary>
        /// Removes the first label with this Tag from both Controls and the chart's list, then
        /// restacks the remaining labels so no gap is left.
        /// </summary>
        public void RemoveLegend(FXChartDetail cd, string identifier)
        {
            List<FXChartLegendLabel> allLegends;
            FXChartLegendLabel itemToDelete = null;

            if (!dictLegends.TryGetValue(cd.chartIdentifier, out allLegends))
                return;

            foreach (FXChartLegendLabel iter in allLegends)
            {
                if (identifier != (string)iter.Tag)
                    continue;

                itemToDelete = iter;
                break;
            }

            if (itemToDelete != null)
            {
                this.Controls.Remove(itemToDelete);

                allLegends.Remove(itemToDelete);

                UpdateLegendPosition(cd);
            }
        }

        /// <summary>
        /// Iterates over a copy because each removal changes allLegends. Unlike RemoveLegend(cd),
        /// it leaves the chart's now-empty list in the dictionary.
        /// </summary>
        public void RemoveAllLegendForChartDetail(FXChartDetail cd)
        {
            List<FXChartLegendLabel> allLegends;
            if (!dictLegends.TryGetValue(cd.chartIdentifier, out allLegends))
                return;

            foreach (FXChartLegendLabel item in new List<FXChartLegendLabel>(allLegends))
            {
                RemoveLegend(cd, (string)item.Tag);
            }
        }
        
        /// <summary>
        /// Replaces the text of the first matching label. Positions are not restacked, so a change
        /// in height does not move the labels below it.
        /// </summary>
        public void UpdateLegendText(FXChartDetail cd, string identifier, List<FXLegendText> legendText)
        {
            List<FXChartLegendLabel> allLegends;
            if (!dictLegends.TryGetValue(cd.chartIdentifier, out allLegends))
                return;
            
            foreach (FXChartLegendLabel cl in allLegends)
            {
                if ((string)cl.Tag == identifier)
                {
                    cl.SetLegend(legendText);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the label's own ListText object rather than a copy, so changes made by the
        /// caller reach the label. It returns null when the chart or the label is not found.
        /// </summary>
        public List<FXLegendText> GetLegendText(FXChartDetail cd, string identifier)
        {
            FXChartLegendLabel label = this.GetLegendLabel(cd, identifier);

            if (label != null)
                return label.ListText;

            return null;
        }

        private FXChartLegendLabel GetLegendLabel(FXChartDetail cd, string identifier)
        {
            List<FXChartLegendLabel> allLegends;
            FXChartLegendLabel rtn = null;

            if (!dictLegends.TryGetValue(cd.chartIdentifier, out allLegends))
                return null;

            foreach (FXChartLegendLabel iter in allLegends)
            {
                if ((string)iter.Tag != identifier)
                    continue;

                rtn = iter;
                break;
            }

            return rtn;
        }

        /// <summary>
        /// Clears the legend text out so that it does not display
        /// previous information
        /// </summary>
        public void ClearLegendText()
        {
            foreach (List<FXChartLegendLabel> clVal in this.dictLegends.Values)
            {
                foreach (FXChartLegendLabel cl in clVal)
                {
                    foreach (FXLegendText l in cl.ListText)
                    {
                        l.Text = "";
                    }
                }
            }

            this.Invalidate();
        }

        /// <summary>
        /// Applies to every legend of every chart, not just one chart.
        /// </summary>
        public void SetLegendTextVisible(bool visible)
        {
            foreach (List<FXChartLegendLabel> value in this.dictLegends.Values)
            {
                foreach (FXChartLegendLabel label in value)
                {
                    label.Visible = visible;
                }
            }

            this.Invalidate();
        }

        /// <summary>
        /// Moves the label to index 0 and restacks, so it is drawn first, at PlotMinXY plus (5, 5).
        /// Nothing happens if cd is null or the label is not found.
        /// </summary>
        public void BringLegendToTop(FXChartDetail cd, string identifier)
        {
            List<FXChartLegendLabel> allLegends;

            if (cd == null)
                return;

            FXChartLegendLabel legend = GetLegendLabel(cd, identifier);

            if (legend == null)
                return;

            if (!dictLegends.TryGetValue(cd.chartIdentifier, out allLegends))
                return;

            allLegends.Remove(legend);
            allLegends.Insert(0, legend);

            UpdateLegendPosition(cd);
        }

        /// <summary>
        /// Moves the label to the end of its chart's list and restacks, placing it below all the
        /// other labels.
        /// </summary>
        public void SendLegendToBottom(FXChartDetail cd, string identifier)
        {
            List<FXChartLegendLabel> allLegends;

            if (cd == null)
                return;

            FXChartLegendLabel legend = GetLegendLabel(cd, identifier);

            if (legend == null)
                return;

            if (!dictLegends.TryGetValue(cd.chartIdentifier, out allLegends))
                return;

            allLegends.Remove(legend);
            allLegends.Add(legend);

            UpdateLegendPosition(cd);
        }

        #endregion
    }
}
