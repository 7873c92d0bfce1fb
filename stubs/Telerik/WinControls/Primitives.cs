// Stand-in for Telerik UI for WinForms (namespace Telerik.WinControls.Primitives): the fill, border, text,
// image and arrow parts of an element. Own code written from the project's callers; each part paints itself
// from the values set on it.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Telerik.WinControls.Primitives
{
    public class FillPrimitive : RadElement
    {
        public GradientStyles GradientStyle { get => Get(nameof(GradientStyle), GradientStyles.Solid); set => Set(nameof(GradientStyle), value); }

        public Color BackColor2 { get => Get(nameof(BackColor2), Color.Empty); set => Set(nameof(BackColor2), value); }

        internal void Paint(Graphics g, Rectangle r, Color fallback)
        {
            Color c = BackColor.IsEmpty ? fallback : BackColor;
            if (!IsShown || c.IsEmpty || r.Width <= 0 || r.Height <= 0)
                return;
            if (GradientStyle == GradientStyles.Linear && !BackColor2.IsEmpty)
            {
                using (var b = new LinearGradientBrush(r, c, BackColor2, LinearGradientMode.Vertical))
                    g.FillRectangle(b, r);
            }
            else
            {
                using (var b = new SolidBrush(c))
                    g.FillRectangle(b, r);
            }
        }
    }

    /// <summary>
    /// A border: one colour all round (ForeColor) or, with FourBorders, a colour and width per side,
    /// each with an optional shadow line just inside it. A negative margin lets it reach past its box.
    /// </summary>
    public class BorderPrimitive : RadElement
    {
        public static readonly RadProperty BorderBoxStyleProperty = new RadProperty(nameof(BoxStyle));
        public static readonly RadProperty TopColorProperty = new RadProperty(nameof(TopColor));
        public static readonly RadProperty LeftColorProperty = new RadProperty(nameof(LeftColor));
        public static readonly RadProperty BottomColorProperty = new RadProperty(nameof(BottomColor));
        public static readonly RadProperty RightColorProperty = new RadProperty(nameof(RightColor));

        public BorderBoxStyle BoxStyle { get => Get(nameof(BoxStyle), BorderBoxStyle.SingleBorder); set => Set(nameof(BoxStyle), value); }
        public Color LeftColor { get => Get(nameof(LeftColor), Color.Empty); set => Set(nameof(LeftColor), value); }
        public Color TopColor { get => Get(nameof(TopColor), Color.Empty); set => Set(nameof(TopColor), value); }
        public Color RightColor { get => Get(nameof(RightColor), Color.Empty); set => Set(nameof(RightColor), value); }
        public Color BottomColor { get => Get(nameof(BottomColor), Color.Empty); set => Set(nameof(BottomColor), value); }
        public Color LeftShadowColor { get => Get(nameof(LeftShadowColor), Color.Empty); set => Set(nameof(LeftShadowColor), value); }
        public Color TopShadowColor { get => Get(nameof(TopShadowColor), Color.Empty); set => Set(nameof(TopShadowColor), value); }
        public Color RightShadowColor { get => Get(nameof(RightShadowColor), Color.Empty); set => Set(nameof(RightShadowColor), value); }
        public Color BottomShadowColor { get => Get(nameof(BottomShadowColor), Color.Empty); set => Set(nameof(BottomShadowColor), value); }
        public float LeftWidth { get => Get(nameof(LeftWidth), 1f); set => Set(nameof(LeftWidth), value); }
        public float TopWidth { get => Get(nameof(TopWidth), 1f); set => Set(nameof(TopWidth), value); }
        public float RightWidth { get => Get(nameof(RightWidth), 1f); set => Set(nameof(RightWidth), value); }
        public float BottomWidth { get => Get(nameof(BottomWidth), 1f); set => Set(nameof(BottomWidth), value); }
        /// <summary>
        /// FitToSizeMode and PaintUsingParentShape are only stored, and Paint never reads them. In
        /// Telerik they shape the border, for example to follow a rounded parent.
        /// </summary>
        public RadFitToSizeMode FitToSizeMode { get => Get(nameof(FitToSizeMode), RadFitToSizeMode.FitToParentBounds); set => Set(nameof(FitToSizeMode), value); }
        public bool PaintUsingParentShape { get => Get(nameof(PaintUsingParentShape), true); set => Set(nameof(PaintUsingParentShape), value); }

        internal void Paint(Graphics g, Rectangle r, Color fallback)
        {
            if (!IsShown)
                return;
            Padding m = Margin;
            r = new Rectangle(r.X + m.Left, r.Y + m.Top, r.Width - m.Horizontal, r.Height - m.Vertical);
            Color single = ForeColor.IsEmpty ? fallback : ForeColor;
            // Any style other than SingleBorder, OuterInnerBorders included, is drawn as four
            // borders here.
            if (BoxStyle == BorderBoxStyle.SingleBorder)
            {
                Side(g, r, single, 1, 0, 0);
                Side(g, r, single, 1, 1, 0);
                Side(g, r, single, 1, 2, 0);
                Side(g, r, single, 1, 3, 0);
                return;
            }
            Side(g, r, Or(LeftColor, single), LeftWidth, 0, 0);
            Side(g, r, Or(TopColor, single), TopWidth, 1, 0);
            Side(g, r, Or(RightColor, single), RightWidth, 2, 0);
            Side(g, r, Or(BottomColor, single), BottomWidth, 3, 0);
            Side(g, r, LeftShadowColor, 1, 0, (int)LeftWidth);
            Side(g, r, TopShadowColor, 1, 1, (int)TopWidth);
            Side(g, r, RightShadowColor, 1, 2, (int)RightWidth);
            Side(g, r, BottomShadowColor, 1, 3, (int)BottomWidth);
        }

        private static Color Or(Color c, Color fallback) => c.IsEmpty ? fallback : c;

        /// <summary>Fills one side (0 left, 1 top, 2 right, 3 bottom) of the given width, inset by offset.</summary>
        internal static void Side(Graphics g, Rectangle r, Color c, float width, int side, int offset)
        {
            int w = (int)width;
            if (c.IsEmpty || w <= 0)
                return;
            r.Inflate(-offset, -offset);
            Rectangle s;
            switch (side)
            {
                case 0: s = new Rectangle(r.Left, r.Top, w, r.Height); break;
                case 1: s = new Rectangle(r.Left, r.Top, r.Width, w); break;
                case 2: s = new Rectangle(r.Right - w, r.Top, w, r.Height); break;
                default: s = new Rectangle(r.Left, r.Bottom - w, r.Width, w); break;
            }
            using (var b = new SolidBrush(c))
                g.FillRectangle(b, s);
        }
    }

    /// <summary>
    /// Empty in this stub, so it holds and draws no text, unlike Telerik's TextPrimitive, which
    /// draws its Text.
    /// </summary>
    public class TextPrimitive : RadElement
    {
    }

    /// <summary>
    /// The image is only stored and never painted here, unlike Telerik's ImagePrimitive.
    /// </summary>
    public class ImagePrimitive : RadElement
    {
        public Image Image { get => Get<Image>(nameof(Image), null); set => Set(nameof(Image), value); }
    }

    /// <summary>The triangle of a drop-down or scroll button, pointing in the given direction.</summary>
    public class ArrowPrimitive : RadElement
    {
        internal ArrowDirection Direction;

        internal ArrowPrimitive(ArrowDirection direction) { Direction = direction; }

        internal void Paint(Graphics g, Rectangle r, Color fallback)
        {
            Color c = ForeColor.IsEmpty ? fallback : ForeColor;
            if (!IsShown || c.IsEmpty)
                return;
            int s = System.Math.Max(2, System.Math.Min(r.Width, r.Height) / 4);
            Point m = new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
            Point[] p;
            switch (Direction)
            {
                case ArrowDirection.Up: p = new[] { new Point(m.X - s, m.Y + s / 2), new Point(m.X + s, m.Y + s / 2), new Point(m.X, m.Y - s / 2 - 1) }; break;
                case ArrowDirection.Left: p = new[] { new Point(m.X + s / 2, m.Y - s), new Point(m.X + s / 2, m.Y + s), new Point(m.X - s / 2 - 1, m.Y) }; break;
                case ArrowDirection.Right: p = new[] { new Point(m.X - s / 2, m.Y - s), new Point(m.X - s / 2, m.Y + s), new Point(m.X + s / 2 + 1, m.Y) }; break;
                default: p = new[] { new Point(m.X - s, m.Y - s / 2), new Point(m.X + s, m.Y - s / 2), new Point(m.X, m.Y + s / 2 + 1) }; break;
            }
            using (var b = new SolidBrush(c))
                g.FillPolygon(b, p);
        }
    }
}
