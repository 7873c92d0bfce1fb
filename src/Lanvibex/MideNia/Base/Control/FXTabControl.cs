/*
 * Provides a tab control that paints its own tabs in theme colors, plus image-based check boxes.
 * In Custom mode OnPaint first copies the parent's drawing behind the control, then paints each
 * tab's outline, fill, text and image. It then draws the page border and a line that joins the
 * selected tab to its page. Font changes push the preference font into the native control and size
 * the tab strip to match. The check box draws one of four images and its text when CheckAlign is
 * MiddleLeft, and FXCheckBox loads those images from named resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Lanvibex.Preference;
using Lanvibex.Themes;
using Lanvibex.Util;

namespace Lanvibex.MideNia.Base.Control
{
    [ToolboxBitmap(typeof(System.Windows.Forms.TabControl))]
    public class FXTabControl : System.Windows.Forms.TabControl
    {
        /// <summary>
        /// Used to hand the native tab control a GDI font handle directly through WM_SETFONT.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// WndProc intercepts this message, which the native control uses to convert between window
        /// and display rectangles.
        /// </summary>
        private const int TCM_ADJUSTRECT = 0x1328;
        private const int WM_SETFONT = 0x30;
        private const int WM_FONTCHANGE = 0x001D;

        /// <summary>
        /// Read on every paint. The constructor and UpdateColor fill them from theme keys.
        /// </summary>
        public Color ForeInactiveColor { get; set; }
        public Color ForeActiveColor { get; set; }
        public Color BackInactiveColor { get; set; }
        public Color BackActiveColor { get; set; }

        /// <summary>
        /// Starts as Custom, so the constructor turns on user painting with a 15-pixel tab height
        /// and 9-pixel horizontal padding.
        /// </summary>
        private TabControlDisplayManager _DisplayManager = TabControlDisplayManager.Custom;
        public FXTabControl()
        {
            if (_DisplayManager.Equals(TabControlDisplayManager.Custom))
            {
                SetStyle(ControlStyles.UserPaint, true);
                ItemSize = new Size(0, 15);
                Padding = new Point(9, 0);
            }
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                ForeInactiveColor = FXStyle.ColorForKey("DockInactiveTabTextColor");
                ForeActiveColor = FXStyle.ColorForKey("DockActiveTabTextColor");
                BackInactiveColor = FXStyle.ColorForKey("DockInactiveTabColor");
                BackActiveColor = FXStyle.ColorForKey("DockActiveTabColor");
            }
            ResizeRedraw = true;
        }
        /// <summary>
        /// Re-reads the theme colors without invalidating, so they show at the next paint.
        /// </summary>
        public void UpdateColor()
        {
            ForeInactiveColor = FXStyle.ColorForKey("DockInactiveTabTextColor");
            ForeActiveColor = FXStyle.ColorForKey("DockActiveTabTextColor");
            BackInactiveColor = FXStyle.ColorForKey("DockInactiveTabColor");
            BackActiveColor = FXStyle.ColorForKey("DockActiveTabColor");
        }
        [DefaultValue(typeof(TabControlDisplayManager), "Custom")]
        public TabControlDisplayManager DisplayManager
        {
            get { return _DisplayManager; }
            set
            {
                // Acts only on a real change. Default turns off UserPaint and restores native
                // sizing and padding, so Windows draws the tabs again.
                if (_DisplayManager != value)
                {
                    _DisplayManager = value;
                    if (_DisplayManager.Equals(TabControlDisplayManager.Custom))
                    {

                        SetStyle(ControlStyles.UserPaint, true);
                        ItemSize = new Size(0, 15); //设置标签页大小   
                        Padding = new Point(9, 0);
                    }
                    else
                    {
                        ItemSize = new Size(0, 0);
                        Padding = new Point(6, 3);
                        SetStyle(ControlStyles.UserPaint, false);
                    }
                }
            }
        }
        public enum TabControlDisplayManager
        {
            Default,
            Custom,
        }
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (DesignMode)
            {
                LinearGradientBrush brush = new LinearGradientBrush(Bounds, SystemColors.ControlLightLight, SystemColors.ControlLight, LinearGradientMode.Vertical);

                pevent.Graphics.FillRectangle(brush, Bounds);
                brush.Dispose();
            }
            else
            {
                PaintTransparentBackground(pevent.Graphics, ClientRectangle);
            }

        }
        /// <summary>
        /// Draws the parent's background and foreground into this control's Graphics to fake
        /// transparency. Example: at Location (10,20), the clip (0,0,w,h) becomes (10,20,w,h) in
        /// parent coordinates. The transform then shifts by (-10,-20) so the parent's point (10,20)
        /// lands at this control's (0,0). The state is restored in finally so the later tab drawing
        /// is not shifted.
        /// </summary>
        protected void PaintTransparentBackground(Graphics g, Rectangle clipRect)
        {
            if (Parent != null)
            {
                clipRect.Offset(Location);
                PaintEventArgs e = new PaintEventArgs(g, clipRect);
                GraphicsState state = g.Save();

                g.SmoothingMode = SmoothingMode.HighSpeed;

                try
                {
                    g.TranslateTransform(-Location.X, -Location.Y);
                    InvokePaintBackground(Parent, e);
                    InvokePaint(Parent, e);
                }
                finally
                {
                    g.Restore(state);
                    clipRect.Offset(-Location.X, -Location.Y);
                }
            }
            else
            {
                LinearGradientBrush brush = new LinearGradientBrush(Bounds, SystemColors.ControlLightLight, SystemColors.ControlLight, LinearGradientMode.Vertical);

                g.FillRectangle(brush, Bounds);
                brush.Dispose();
            }
        }

        /// <summary>
        /// The order matters: the selected-tab line is drawn last so it covers the page border
        /// segment beneath the selected tab.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            PaintTransparentBackground(e.Graphics, ClientRectangle);

            PaintAllTheTabs(e);

            PaintTheTabPageBorder(e);

            PaintTheSelectedTab(e);

        }

        private void PaintAllTheTabs(PaintEventArgs e)
        {
            //paint the top of all the tab portions
            if (TabCount > 0)
            {
                for (int i = 0; i < TabCount; i++)
                {
                    PaintTab(e, i);
                }
            }
        }
        /// <summary>
        /// Fill, then outline, then text, then image, so the text and icon sit on top of the tab
        /// shape.
        /// </summary>
        private void PaintTab(PaintEventArgs e, int index)
        {
            GraphicsPath path = GetPath(index);

            PaintTabBackground(e.Graphics, index, path);
            PaintTabBorder(e.Graphics, index, path);
            PaintTabText(e.Graphics, index);
            PaintTabImage(e.Graphics, index);
        }
        private void PaintTabBackground(Graphics graph, int index, GraphicsPath path)
        {
            Rectangle tabBounds = GetTabRect(index);

            Brush backBrush = new SolidBrush(BackInactiveColor);

            if (index == SelectedIndex)
            {
                backBrush = new SolidBrush(BackActiveColor);
            }

            graph.FillPath(backBrush, path);

            backBrush.Dispose();
        }
        private void PaintTabBorder(Graphics graph, int index, GraphicsPath path)
        {
            // The outline always uses the system ControlDark color, not a theme color.
            Pen borderPen = new Pen(SystemColors.ControlDark);

            graph.DrawPath(borderPen, path);

            borderPen.Dispose();
        }
        private void PaintTabImage(Graphics graph, int index)
        {
            Image tabimg = null;

            // ImageIndex wins over ImageKey; the key is used only when the index is -1. Both need
            // an ImageList.
            if (TabPages[index].ImageIndex > -1 && ImageList != null)
            {
                tabimg = ImageList.Images[TabPages[index].ImageIndex];
            }
            else if (TabPages[index].ImageKey.Trim().Length > 0 && ImageList != null)
            {
                tabimg = ImageList.Images[TabPages[index].ImageKey];
            }

            if (tabimg != null)
            {
                Rectangle tabBounds = GetTabRect(index);

                // Draws a square icon near the tab's right edge. Example: tab rect (100,2,80,20)
                // gives x = 100+80-20-4 = 156, y = 4, and an 18x18 size.
                graph.DrawImage(tabimg, tabBounds.Right - tabBounds.Height - 4, 4, tabBounds.Height - 2, tabBounds.Height - 2);
            }
        }
        private void PaintTabText(Graphics graph, int index)
        {
            Rectangle tabBounds = GetTabRect(index);
            // The text starts 3 pixels in from the tab's left edge. It is left-aligned, centered
            // vertically, and trimmed with an ellipsis when too long.
            Rectangle textBounds = new Rectangle(tabBounds.Left + 3, tabBounds.Top + 1, tabBounds.Width - 2, tabBounds.Height);

            string tabText = TabPages[index].Text;
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.EllipsisCharacter;
            Brush textBrush = null;

            if (!TabPages[index].Enabled)
            {
                textBrush = new SolidBrush(SystemColors.ControlDark);
            }
            else
            {
                textBrush = new SolidBrush(ForeInactiveColor);
            }
            Font fontBound = Font;
            // The preference font replaces the control's own font when preferences are available.
            if (FEPreferenceManager.MainPreference() != null)
            {
                fontBound = FEPreferenceManager.MainPreference().DefaultFont;
            }

            // The selected tab always gets the active color and bold font, even when its page is
            // disabled.
            if (index == SelectedIndex)
            {
                textBrush = new SolidBrush(ForeActiveColor);
                fontBound = new Font(fontBound, FontStyle.Bold);
            }

            graph.DrawString(tabText, fontBound, textBrush, textBounds, sf);
        }
        private void PaintTheTabPageBorder(PaintEventArgs e)
        {
            //paint the the line base on the selected page
            if (SelectedTab != null)
            {
                Rectangle tabPageBounds = SelectedTab.Bounds;
                // Inflating by one pixel places the border just outside the page area.
                tabPageBounds.Inflate(1, 1);
                ControlPaint.DrawBorder(e.Graphics, tabPageBounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
        /// <summary>
        /// Draws a one-pixel line in the active tab color just below the selected tab, over the
        /// page border, so the tab looks joined to its page. The first tab's line starts 2 pixels
        /// in, matching its inset left edge in GetPath.
        /// </summary>
        private void PaintTheSelectedTab(PaintEventArgs e)
        {
            int rectRight = 0;

            int selectindex = SelectedIndex;

            if (selectindex != -1)
            {
                if (selectindex == 0)
                {
                    Rectangle tabBoud = GetTabRect(SelectedIndex);

                    rectRight = tabBoud.Right;

                    using (Pen brushi = new Pen(BackActiveColor))
                    {
                        e.Graphics.DrawLine(brushi, tabBoud.Left + 2, tabBoud.Bottom + 1, rectRight - 2, tabBoud.Bottom + 1);
                    }
                }
                else
                {
                    Rectangle tabBoud = GetTabRect(SelectedIndex);

                    rectRight = tabBoud.Right;

                    using (Pen brushi = new Pen(BackActiveColor))
                    {
                        e.Graphics.DrawLine(brushi, tabBoud.Left, tabBoud.Bottom + 1, rectRight - 2, tabBoud.Bottom + 1);
                    }
                }
            }
        }
        /// <summary>
        /// The outline runs up the left side, across the top, down the right side and along the
        /// bottom. AddLine joins each segment to the previous one, so the 2-pixel gaps at the top
        /// corners become diagonal bevels. Tabs after the first start at Left-1 so they overlap the
        /// previous tab's right edge at Right-1.
        /// </summary>
        private GraphicsPath GetPath(int index)
        {
            //define a path for the tabs
            GraphicsPath path = new GraphicsPath();

            path.Reset();

            Rectangle tabBounds = GetTabRect(index);

            if (index == 0)
            {
                //leftmost tab
                path.AddLine(tabBounds.Left + 1, tabBounds.Bottom + 1, tabBounds.Left + 1, tabBounds.Top + 2);
                path.AddLine(tabBounds.Left + 3, tabBounds.Top, tabBounds.Right - 3, tabBounds.Top);
            }
            else
            {
                path.AddLine(tabBounds.Left - 1, tabBounds.Bottom + 1, tabBounds.Left - 1, tabBounds.Top + 2);
                path.AddLine(tabBounds.Left + 1, tabBounds.Top, tabBounds.Right - 3, tabBounds.Top);
            }

            path.AddLine(tabBounds.Right - 1, tabBounds.Top + 2, tabBounds.Right - 1, tabBounds.Bottom + 1);
            path.AddLine(tabBounds.Right - 1, tabBounds.Bottom + 1, tabBounds.Left + 1, tabBounds.Bottom + 1);

            return path;
        }
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Runs the font logic once the native handle exists, so the preference font is sent to
            // the control at creation.
            OnFontChanged(EventArgs.Empty);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                Font fontBrowser = Font;
                if (FEPreferenceManager.MainPreference() != null)
                {
                    // Uses the preference font at two points larger and bold, falling back to the
                    // control's Font when no preference exists.
                    fontBrowser = new Font(FEPreferenceManager.MainPreference().DefaultFont.FontFamily, FEPreferenceManager.MainPreference().DefaultFont.Size + 2, FontStyle.Bold);
                }

                IntPtr newFont = fontBrowser.ToHfont();

                // A nonzero lParam asks the native control to redraw with the new font.
                SendMessage(Handle, WM_SETFONT, newFont, (IntPtr)(-1));
                SendMessage(Handle, WM_FONTCHANGE, IntPtr.Zero, IntPtr.Zero);

                UpdateStyles();

                // Example: a 9-point preference font becomes 11 points, so the height is max(13,
                // 20) = 20. Any font of 18 points or more sets the height to size + 2.
                ItemSize = new Size(0, Math.Max((int)(fontBrowser.Size + 2f), 20));
            }
        }

        protected override void WndProc(ref Message m)
        {
            // At run time with exactly one tab, the message is answered with 1 and never reaches
            // the native handler. The rectangle it carries therefore comes back unadjusted.
            if (m.Msg == TCM_ADJUSTRECT && this.DesignMode == false & this.TabCount == 1)
            {
                m.Result = (IntPtr)1;
                return;
            }

            base.WndProc(ref m);
        }
    }
    public class FXBaseCheckBox : CheckBox
    {
        private Image checkedImage;
        private Image uncheckedImage;
        private Image checkedImageHover;
        private Image uncheckedImageHover;
        /// <summary>
        /// Hidden from designer serialization, so the images must be set in code, as FXCheckBox
        /// does.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image CheckedImage
        {
            get { return this.checkedImage; }
            set { this.checkedImage = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image UncheckedImage
        {
            get { return this.uncheckedImage; }
            set { this.uncheckedImage = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image CheckedImageHover
        {
            get { return this.checkedImageHover; }
            set { this.checkedImageHover = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image UncheckedImageHover
        {
            get { return this.uncheckedImageHover; }
            set { this.uncheckedImageHover = value; }
        }
        /// <summary>
        /// Set by mouse enter and leave. OnPaint uses it to pick a hover image when one exists.
        /// </summary>
        private bool isMouseHover;
        private bool bShowCheckBox = true;
        public FXBaseCheckBox()
        {
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                // Outside design time the font comes from the preference default font.
                this.Font = FEPreferenceManager.MainPreference().DefaultFont;
            }

            // UserPaint routes all drawing through OnPaint. Double buffering with all painting in
            // WM_PAINT avoids a separate background erase.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }
        public override string Text
        {
            // The full text + space
            get
            {
                return base.Text;
            }
            // Trailing spaces are replaced by two spaces
            set
            {
                // Example: "Auto   " becomes "Auto  ". The getter returns the padded text,
                // including the two spaces.
                base.Text = value.TrimEnd(' ') + "  ";
            }
        }
        public bool ShowCheckBox
        {
            get { return bShowCheckBox; }
            // Also sets Enabled, so hiding the check disables the control and showing it enables
            // it. Changing Enabled directly leaves this flag unchanged.
            set
            {
                bShowCheckBox = value;
                if (bShowCheckBox)
                {
                    Enabled = true;
                }
                else
                {
                    Enabled = false;
                }
            }
        }

        protected override void OnMouseEnter(EventArgs eventargs)
        {
            // Mouse Hover
            this.isMouseHover = true;
            base.OnMouseEnter(eventargs);
        }

        protected override void OnMouseLeave(EventArgs eventargs)
        {
            this.isMouseHover = false;
            // Mouse Leave - normal
            base.OnMouseLeave(eventargs);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Fix the displayed region to full text + space, by using "X -3 Width +6"
            // StringAlignment Near left aligned
            if (CheckAlign == ContentAlignment.MiddleLeft)
            {
                // Base painting is skipped on this path, so the background is painted explicitly
                // first.
                InvokePaintBackground(this, e);
                // With no check shown this empty rectangle's Right is 3, so the text starts at X 3
                // - 3 = 0.
                Rectangle CheckBoundary = new Rectangle(3, 0, 0, 0);
                if (ShowCheckBox)
                {
                    Image newImage;
                    if (Checked)
                    {
                        if (this.isMouseHover && this.checkedImageHover != null)
                        {
                            newImage = this.checkedImageHover;
                        }
                        else
                        {
                            newImage = this.checkedImage;
                        }
                    }
                    else
                    {
                        if (this.isMouseHover && this.uncheckedImageHover != null)
                        {
                            newImage = this.uncheckedImageHover;
                        }
                        else
                        {
                            newImage = this.uncheckedImage;
                        }
                    }
                    CheckBoundary = DisplayRectangle;
                    CheckBoundary.X = CheckBoundary.X - 1;
                    // Centers the image vertically. Example: a 16-pixel image in a 24-pixel
                    // control gives Y 4; with DisplayRectangle.X 0 the image spans X -1 to 15.
                    CheckBoundary.Y = (this.Height - newImage.Height) / 2;
                    CheckBoundary.Width = newImage.Width;
                    CheckBoundary.Height = newImage.Height;

                    e.Graphics.DrawImage(newImage, CheckBoundary);
                }
                using (SolidBrush sb = new SolidBrush(this.ForeColor))
                {
                    using (StringFormat sf = new StringFormat())
                    {
                        sf.Alignment = StringAlignment.Near;
                        sf.LineAlignment = StringAlignment.Center;
                        Rectangle DisplayBoundary = this.DisplayRectangle;
                        DisplayBoundary.X = CheckBoundary.Right;
                        DisplayBoundary.X = DisplayBoundary.X - 3;
                        // The text starts 3 pixels left of the image's right edge, 12 in the
                        // example above, and is widened by 6 so the trailing spaces fit.
                        DisplayBoundary.Width = DisplayBoundary.Width + 6;

                        e.Graphics.DrawString(Text, this.Font, sb, DisplayBoundary, sf);
                    }
                }
                return;
            }
            else
            {
                // Any other CheckAlign falls back to the standard check box drawing, and the image
                // properties are unused.
                base.OnPaint(e);
                return;
            }
        }
    }
    public class FXCheckBox : FXBaseCheckBox
    {
        public FXCheckBox()
        {
            RefreshImage();
        }
        /// <summary>
        /// Replaces all four images from named resources without repainting; call Invalidate to
        /// show them on a visible control.
        /// </summary>
        public void RefreshImage()
        {
            CheckedImage = ImageHelper.GetImage("General.checkbutton-on.png");
            UncheckedImage = ImageHelper.GetImage("General.checkbutton.png");
            CheckedImageHover = ImageHelper.GetImage("General.checkbutton-on-over.png");
            UncheckedImageHover = ImageHelper.GetImage("General.checkbutton-over.png");
        }
    }
}
