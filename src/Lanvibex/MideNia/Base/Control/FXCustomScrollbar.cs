using System;
using System.Drawing;
using System.Windows.Forms;
using Lanvibex.Themes;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// A flat vertical scroll bar in the style's colours: a channel and a thumb that is dragged or
    /// moved a page by clicking the channel. Value runs from 0 to Maximum - LargeChange.
    /// </summary>
    public class FXCustomScrollbar : UserControl
    {
        private int value;
        private int maximum = 100;
        private int largeChange = 10;
        /// <summary>
        /// -1 means no drag is in progress; otherwise it is the pointer's distance below the thumb
        /// top at mouse down.
        /// </summary>
        private int dragOffset = -1;

        public event EventHandler ValueChanged;

        public Color ChannelColor { get; set; }

        public FXCustomScrollbar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            Width = 14;
            ChannelColor = FXStyle.ColorForKey("ScrollBarBackColor");
        }

        public int Maximum
        {
            get { return maximum; }
            // Reassigning Value clamps it to the new range and raises ValueChanged if that moves
            // it.
            set { maximum = Math.Max(0, value); Value = this.value; Invalidate(); }
        }

        public int LargeChange
        {
            get { return largeChange; }
            set { largeChange = Math.Max(1, value); Value = this.value; Invalidate(); }
        }

        public int Value
        {
            get { return value; }
            set
            {
                // With Maximum 100 and LargeChange 10, Value runs from 0 to 90, so 95 becomes 90.
                // When Maximum is not above LargeChange, only 0 is allowed.
                int newValue = Math.Max(0, Math.Min(value, Math.Max(0, maximum - largeChange)));
                if (newValue != this.value)
                {
                    this.value = newValue;
                    Invalidate();
                    if (ValueChanged != null)
                    {
                        ValueChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        private Rectangle ThumbBounds
        {
            get
            {
                // Height 200, LargeChange 10 and Maximum 100 give a 20-pixel thumb, never under
                // 10. LargeChange is at least 1, so Maximum 0 takes the full-height branch and is
                // never a divisor.
                int thumbHeight = maximum <= largeChange ? Height : Math.Max(10, Height * largeChange / maximum);
                int range = Math.Max(1, maximum - largeChange);
                // Continuing the example, Value 45 puts the top at (200 - 20) * 45 / 90 = 90.
                int top = maximum <= largeChange ? 0 : (Height - thumbHeight) * value / range;
                return new Rectangle(1, top, Width - 2, thumbHeight);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Brush channel = new SolidBrush(ChannelColor))
            {
                e.Graphics.FillRectangle(channel, ClientRectangle);
            }
            Rectangle thumb = ThumbBounds;
            using (Brush thumbBrush = new SolidBrush(FXStyle.ColorForKey("ScrollBarThumbBackColor")))
            using (Pen border = new Pen(FXStyle.ColorForKey("ScrollBarThumbRightBorderColor")))
            {
                e.Graphics.FillRectangle(thumbBrush, thumb);
                e.Graphics.DrawRectangle(border, thumb.X, thumb.Y, thumb.Width - 1, thumb.Height - 1);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Rectangle thumb = ThumbBounds;
            if (thumb.Contains(e.Location))
            {
                dragOffset = e.Y - thumb.Top;
            }
            else
            {
                // A click above the thumb pages up and one below pages down; the setter clamps at
                // the ends.
                Value += e.Y < thumb.Top ? -largeChange : largeChange;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragOffset >= 0)
            {
                int free = Math.Max(1, Height - ThumbBounds.Height);
                // This inverts the ThumbBounds mapping. A pointer above the track gives a negative
                // value that the setter clamps to 0, and free is at least 1, so a full-height
                // thumb does not divide by zero.
                Value = (e.Y - dragOffset) * Math.Max(0, maximum - largeChange) / free;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragOffset = -1;
        }
    }
}
