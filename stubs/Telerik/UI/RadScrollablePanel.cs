// Stand-in for Telerik UI for WinForms (Telerik.WinControls.UI.RadScrollablePanel and its scroll bars). Own
// code written from the project's callers: content goes into PanelContainer, which is moved inside a clipping
// viewport by two scroll bars painted from their track, button and thumb elements.
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.Primitives;

namespace Telerik.WinControls.UI
{
    public class RadScrollablePanel : RadControl
    {
        private readonly Panel viewport;
        private bool updating;

        public RadScrollablePanel()
        {
            PanelElement = new RadScrollablePanelElement { Owner = this };
            viewport = new Panel { Dock = DockStyle.Fill, BackColor = Color.Transparent };
            PanelContainer = new Panel { Location = Point.Empty, BackColor = Color.Transparent };
            VerticalScrollbar = new RadScrollBar(ScrollOrientation.VerticalScroll) { Dock = DockStyle.Right, Width = 17 };
            HorizontalScrollbar = new RadScrollBar(ScrollOrientation.HorizontalScroll) { Dock = DockStyle.Bottom, Height = 17 };
            viewport.Controls.Add(PanelContainer);
            Controls.Add(viewport);
            Controls.Add(VerticalScrollbar);
            Controls.Add(HorizontalScrollbar);
            viewport.Resize += (s, e) => UpdateScroll();
            PanelContainer.ControlAdded += (s, e) => Watch(e.Control, true);
            PanelContainer.ControlRemoved += (s, e) => { Watch(e.Control, false); UpdateScroll(); };
            PanelContainer.MouseWheel += (s, e) => OnMouseWheel(e);
            VerticalScrollbar.ValueChanged += (s, e) => PlaceContainer();
            HorizontalScrollbar.ValueChanged += (s, e) => PlaceContainer();
        }

        /// <summary>The panel that holds the content; it is as large as its content and moved to scroll.</summary>
        public Panel PanelContainer { get; }

        public RadScrollBar VerticalScrollbar { get; }

        public RadScrollBar HorizontalScrollbar { get; }

        public RadScrollablePanelElement PanelElement { get; }

        /// <summary>Whether a content control that takes the focus is scrolled into view.</summary>
        public bool AllowAutomaticScrollToControl { get; set; } = true;

        private void Watch(Control c, bool on)
        {
            EventHandler changed = Content_Changed;
            c.LocationChanged -= changed;
            c.SizeChanged -= changed;
            c.Enter -= Content_Enter;
            if (on)
            {
                c.LocationChanged += changed;
                c.SizeChanged += changed;
                c.Enter += Content_Enter;
                UpdateScroll();
            }
        }

        private void Content_Changed(object sender, EventArgs e) => UpdateScroll();

        private void Content_Enter(object sender, EventArgs e)
        {
            if (!AllowAutomaticScrollToControl)
                return;
            Control c = (Control)sender;
            if (c.Top < VerticalScrollbar.Value || c.Bottom > VerticalScrollbar.Value + viewport.Height)
                VerticalScrollbar.Value = Math.Min(c.Top, VerticalScrollbar.Maximum);
            if (c.Left < HorizontalScrollbar.Value || c.Right > HorizontalScrollbar.Value + viewport.Width)
                HorizontalScrollbar.Value = Math.Min(c.Left, HorizontalScrollbar.Maximum);
        }

        /// <summary>Sizes PanelContainer to its content (at least the viewport) and sets the bars' ranges.</summary>
        private void UpdateScroll()
        {
            if (updating)
                return;
            updating = true;
            Size port = viewport.ClientSize;
            try
            {
                int w = 0, h = 0;
                foreach (Control c in PanelContainer.Controls)
                {
                    if (!c.Visible || c.Dock != DockStyle.None)
                        continue;
                    w = Math.Max(w, c.Right + PanelContainer.Padding.Right);
                    h = Math.Max(h, c.Bottom + PanelContainer.Padding.Bottom);
                }
                PanelContainer.Size = new Size(Math.Max(w, port.Width), Math.Max(h, port.Height));
                SetRange(VerticalScrollbar, h - port.Height, port.Height);
                SetRange(HorizontalScrollbar, w - port.Width, port.Width);
            }
            finally
            {
                updating = false;
            }
            // Showing or hiding a bar resizes the viewport, which needs another pass.
            if (viewport.ClientSize != port)
                UpdateScroll();
            else
                PlaceContainer();
        }

        private static void SetRange(RadScrollBar bar, int extra, int page)
        {
            bar.Minimum = 0;
            bar.Maximum = Math.Max(0, extra);
            bar.LargeChange = Math.Max(1, page);
            bar.Visible = extra > 0;
        }

        private void PlaceContainer() => PanelContainer.Location = new Point(-HorizontalScrollbar.Value, -VerticalScrollbar.Value);

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            RadScrollBar bar = VerticalScrollbar.Visible ? VerticalScrollbar : HorizontalScrollbar;
            bar.Value -= Math.Sign(e.Delta) * bar.SmallChange * 3;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            Color fill = PanelElement.Fill.BackColor;
            if (!fill.IsEmpty && viewport.BackColor != fill)
                viewport.BackColor = fill;
        }
    }

    public class RadScrollablePanelElement : RadElement
    {
        public RadScrollablePanelElement() { Fill = AddChild(new FillPrimitive()); }

        public FillPrimitive Fill { get; }
    }

    /// <summary>
    /// A scroll bar whose Value runs from Minimum to Maximum; LargeChange is the visible page and sets
    /// the thumb's length. Buttons step by SmallChange, the track by a page, and the thumb drags.
    /// </summary>
    public class RadScrollBar : RadControl
    {
        private readonly bool vertical;
        private int minimum, maximum = 100, value;
        private int dragOffset = -1;

        /// <summary>
        /// Only the panel can create a bar in this stub, unlike Telerik's RadScrollBar, which has a
        /// public constructor and takes its direction from ScrollType.
        /// </summary>
        internal RadScrollBar(ScrollOrientation orientation)
        {
            vertical = orientation == ScrollOrientation.VerticalScroll;
            ScrollBarElement = new RadScrollBarElement(vertical) { Owner = this };
        }

        public event EventHandler ValueChanged;

        public RadScrollBarElement ScrollBarElement { get; }

        public int SmallChange { get; set; } = 10;

        public int LargeChange { get; set; } = 100;

        public int Minimum
        {
            get => minimum;
            set { minimum = value; maximum = Math.Max(maximum, value); Value = this.value; Invalidate(); }
        }

        public int Maximum
        {
            get => maximum;
            set { maximum = value; minimum = Math.Min(minimum, value); Value = this.value; Invalidate(); }
        }

        public int Value
        {
            get => value;
            set
            {
                // An out-of-range value is clamped to Minimum..Maximum here, unlike Telerik and
                // WinForms scroll bars, which throw ArgumentOutOfRangeException. The wheel and
                // button steps rely on this clamp.
                int v = Math.Max(minimum, Math.Min(maximum, value));
                if (v == this.value)
                    return;
                this.value = v;
                Invalidate();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private int Length => vertical ? Height : Width;

        private int Thick => vertical ? Width : Height;

        private Rectangle Part(int start, int length) => vertical ? new Rectangle(0, start, Width, length) : new Rectangle(start, 0, length, Height);

        private int TrackLength => Math.Max(0, Length - 2 * Thick);

        private int ThumbLength
        {
            get
            {
                int range = maximum - minimum + LargeChange;
                return range <= 0 ? TrackLength : Math.Min(TrackLength, Math.Max(8, TrackLength * LargeChange / range));
            }
        }

        private int ThumbStart
        {
            get
            {
                int free = TrackLength - ThumbLength;
                return Thick + (maximum == minimum ? 0 : free * (value - minimum) / (maximum - minimum));
            }
        }

        private ScrollBarPart HitTest(Point p)
        {
            int at = vertical ? p.Y : p.X;
            if (at < Thick) return ScrollBarPart.FirstButton;
            if (at >= Length - Thick) return ScrollBarPart.SecondButton;
            if (at < ThumbStart) return ScrollBarPart.TrackBefore;
            if (at >= ThumbStart + ThumbLength) return ScrollBarPart.TrackAfter;
            return ScrollBarPart.Thumb;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            switch (HitTest(e.Location))
            {
                case ScrollBarPart.FirstButton: Value -= SmallChange; break;
                case ScrollBarPart.SecondButton: Value += SmallChange; break;
                case ScrollBarPart.TrackBefore: Value -= LargeChange; break;
                case ScrollBarPart.TrackAfter: Value += LargeChange; break;
                case ScrollBarPart.Thumb: dragOffset = (vertical ? e.Y : e.X) - ThumbStart; break;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int free = TrackLength - ThumbLength;
            if (dragOffset < 0 || free <= 0)
                return;
            int start = (vertical ? e.Y : e.X) - dragOffset - Thick;
            Value = minimum + (int)((long)(maximum - minimum) * start / free);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragOffset = -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            RadScrollBarElement el = ScrollBarElement;
            ((FillPrimitive)el.Children[1]).Paint(g, ClientRectangle, SystemColors.ScrollBar);
            el.FirstButton.Paint(g, Part(0, Thick));
            el.SecondButton.Paint(g, Part(Length - Thick, Thick));
            el.ThumbElement.Paint(g, Part(ThumbStart, ThumbLength));
            ((BorderPrimitive)el.Children[0]).Paint(g, ClientRectangle, Color.Empty);
        }
    }

    /// <summary>Children: border, track fill, first button, second button, thumb.</summary>
    public class RadScrollBarElement : RadElement
    {
        internal RadScrollBarElement(bool vertical)
        {
            AddChild(new BorderPrimitive { Visibility = ElementVisibility.Collapsed });
            AddChild(new FillPrimitive());
            FirstButton = AddChild(new ScrollBarButton(vertical ? ArrowDirection.Up : ArrowDirection.Left));
            SecondButton = AddChild(new ScrollBarButton(vertical ? ArrowDirection.Down : ArrowDirection.Right));
            ThumbElement = AddChild(new ScrollBarThumb());
        }

        public ScrollBarButton FirstButton { get; }

        public ScrollBarButton SecondButton { get; }

        public ScrollBarThumb ThumbElement { get; }
    }

    public class ScrollBarButton : RadElement
    {
        internal ScrollBarButton(ArrowDirection direction)
        {
            ButtonFill = AddChild(new FillPrimitive());
            ButtonBorder = AddChild(new BorderPrimitive());
            ArrowPrimitive = AddChild(new ArrowPrimitive(direction));
        }

        public FillPrimitive ButtonFill { get; }

        public BorderPrimitive ButtonBorder { get; }

        public ArrowPrimitive ArrowPrimitive { get; }

        internal void Paint(Graphics g, Rectangle r)
        {
            ButtonFill.Paint(g, r, SystemColors.Control);
            ButtonBorder.Paint(g, r, SystemColors.ControlDark);
            ArrowPrimitive.Paint(g, r, SystemColors.ControlText);
        }
    }

    public class ScrollBarThumb : RadElement
    {
        public ScrollBarThumb()
        {
            ThumbFill = AddChild(new FillPrimitive());
            ThumbBorder = AddChild(new BorderPrimitive());
        }

        /// <summary>Image drawn in the middle of the thumb; null for a plain thumb.</summary>
        public Image GripImage { get => Get<Image>(nameof(GripImage), null); set => Set(nameof(GripImage), value); }

        public FillPrimitive ThumbFill { get; }

        public BorderPrimitive ThumbBorder { get; }

        internal void Paint(Graphics g, Rectangle r)
        {
            if (r.Width <= 0 || r.Height <= 0)
                return;
            ThumbFill.Paint(g, r, SystemColors.ControlDark);
            ThumbBorder.Paint(g, r, SystemColors.ControlDarkDark);
            Image grip = GripImage;
            if (grip != null)
                g.DrawImage(grip, r.X + (r.Width - grip.Width) / 2, r.Y + (r.Height - grip.Height) / 2, grip.Width, grip.Height);
        }
    }
}
