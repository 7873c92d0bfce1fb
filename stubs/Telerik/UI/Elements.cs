// Stand-in for Telerik UI for WinForms (namespace Telerik.WinControls.UI): the visual element that grid
// cells, calendar cells and bars are made of, and the button element. Own code written from the project's
// callers; each element paints its fill, borders and text from the values set on it.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Telerik.WinControls.Primitives;

namespace Telerik.WinControls.UI
{
    /// <summary>
    /// An element with its own fill (up to four gradient colours), border (one colour, or one per side
    /// with FourBorders) and text.
    /// </summary>
    public class LightVisualElement : RadElement
    {
        /// <summary>
        /// Fill is drawn by default here; in Telerik, DrawFill on a LightVisualElement defaults to
        /// false, so BackColor shows only after it is set.
        /// </summary>
        public bool DrawFill { get => Get(nameof(DrawFill), true); set => Set(nameof(DrawFill), value); }
        public bool DrawBorder { get => Get(nameof(DrawBorder), false); set => Set(nameof(DrawBorder), value); }
        public GradientStyles GradientStyle { get => Get(nameof(GradientStyle), GradientStyles.Solid); set => Set(nameof(GradientStyle), value); }
        public Color BackColor2 { get => Get(nameof(BackColor2), Color.Empty); set => Set(nameof(BackColor2), value); }
        public Color BackColor3 { get => Get(nameof(BackColor3), Color.Empty); set => Set(nameof(BackColor3), value); }
        public Color BackColor4 { get => Get(nameof(BackColor4), Color.Empty); set => Set(nameof(BackColor4), value); }
        public BorderBoxStyle BorderBoxStyle { get => Get(nameof(BorderBoxStyle), BorderBoxStyle.SingleBorder); set => Set(nameof(BorderBoxStyle), value); }
        public Color BorderColor { get => Get(nameof(BorderColor), Color.Empty); set => Set(nameof(BorderColor), value); }
        public Color BorderInnerColor { get => Get(nameof(BorderInnerColor), Color.Empty); set => Set(nameof(BorderInnerColor), value); }
        public Color BorderLeftColor { get => Get(nameof(BorderLeftColor), Color.Empty); set => Set(nameof(BorderLeftColor), value); }
        public Color BorderTopColor { get => Get(nameof(BorderTopColor), Color.Empty); set => Set(nameof(BorderTopColor), value); }
        public Color BorderRightColor { get => Get(nameof(BorderRightColor), Color.Empty); set => Set(nameof(BorderRightColor), value); }
        public Color BorderBottomColor { get => Get(nameof(BorderBottomColor), Color.Empty); set => Set(nameof(BorderBottomColor), value); }
        public float BorderWidth { get => Get(nameof(BorderWidth), 1f); set => Set(nameof(BorderWidth), value); }
        public float BorderLeftWidth { get => Get(nameof(BorderLeftWidth), BorderWidth); set => Set(nameof(BorderLeftWidth), value); }
        public float BorderTopWidth { get => Get(nameof(BorderTopWidth), BorderWidth); set => Set(nameof(BorderTopWidth), value); }
        public float BorderRightWidth { get => Get(nameof(BorderRightWidth), BorderWidth); set => Set(nameof(BorderRightWidth), value); }
        public float BorderBottomWidth { get => Get(nameof(BorderBottomWidth), BorderWidth); set => Set(nameof(BorderBottomWidth), value); }
        public string Text { get => Get<string>(nameof(Text), null); set => Set(nameof(Text), value); }
        public ContentAlignment TextAlignment { get => Get(nameof(TextAlignment), ContentAlignment.MiddleLeft); set => Set(nameof(TextAlignment), value); }

        /// <summary>Paints fill and border; fallback is the fill colour when none was set.</summary>
        internal void PaintBox(Graphics g, Rectangle r, Color fallback)
        {
            if (!IsShown || r.Width <= 0 || r.Height <= 0)
                return;
            Color c1 = BackColor.IsEmpty ? fallback : BackColor;
            if (DrawFill && !c1.IsEmpty)
            {
                Color[] stops = { c1, BackColor2, BackColor3, BackColor4 };
                int n = 1;
                while (n < 4 && !stops[n].IsEmpty)
                    n++;
                if (GradientStyle == GradientStyles.Linear && n > 1)
                {
                    using (var b = new LinearGradientBrush(r, c1, stops[n - 1], LinearGradientMode.Vertical))
                    {
                        var blend = new ColorBlend(n);
                        for (int i = 0; i < n; i++)
                        {
                            blend.Colors[i] = stops[i];
                            blend.Positions[i] = (float)i / (n - 1);
                        }
                        b.InterpolationColors = blend;
                        g.FillRectangle(b, r);
                    }
                }
                else
                {
                    using (var b = new SolidBrush(c1))
                        g.FillRectangle(b, r);
                }
            }
            if (!DrawBorder)
                return;
            // A side takes its own colour where one was set, else BorderColor.
            bool four = BorderBoxStyle == BorderBoxStyle.FourBorders;
            Color all = BorderColor;
            // Side colours apply in every BorderBoxStyle here; Telerik uses them only with
            // FourBorders.
            BorderPrimitive.Side(g, r, Side(BorderLeftColor, all), BorderLeftWidth, 0, 0);
            BorderPrimitive.Side(g, r, Side(BorderTopColor, all), BorderTopWidth, 1, 0);
            BorderPrimitive.Side(g, r, Side(BorderRightColor, all), BorderRightWidth, 2, 0);
            BorderPrimitive.Side(g, r, Side(BorderBottomColor, all), BorderBottomWidth, 3, 0);
            if (!four && !BorderInnerColor.IsEmpty)
            {
                r.Inflate(-1, -1);
                for (int side = 0; side < 4; side++)
                    BorderPrimitive.Side(g, r, BorderInnerColor, 1, side, 0);
            }
        }

        private static Color Side(Color own, Color all) => own.IsEmpty ? all : own;

        /// <summary>Paints the text (or, when Text is null, the given text) inside the box.</summary>
        internal void PaintText(Graphics g, Rectangle r, string text, Font font, Color fallback)
        {
            Color fore = ForeColor.IsEmpty ? fallback : ForeColor;
            ElementPaint.Text(g, Text ?? text, Font ?? font, r, fore, TextAlignment);
        }
    }

    /// <summary>
    /// A push button element: children are its fill, border, text and image (and, for the arrow button,
    /// an arrow before the image).
    /// </summary>
    public class RadButtonElement : RadElement
    {
        public RadButtonElement() : this(false) { }

        internal RadButtonElement(bool withArrow)
        {
            ButtonFillElement = AddChild(new FillPrimitive());
            BorderElement = AddChild(new BorderPrimitive());
            TextElement = AddChild(new TextPrimitive());
            if (withArrow)
                Arrow = AddChild(new ArrowPrimitive(ArrowDirection.Down));
            ImageElement = AddChild(new ImagePrimitive());
        }

        internal ArrowPrimitive Arrow { get; }

        internal ImagePrimitive ImageElement { get; }

        public FillPrimitive ButtonFillElement { get; }

        public BorderPrimitive BorderElement { get; }

        public TextPrimitive TextElement { get; }

        public bool ShowBorder { get => Get(nameof(ShowBorder), true); set => Set(nameof(ShowBorder), value); }

        public string Text { get => Get(nameof(Text), ""); set => Set(nameof(Text), value); }

        public ContentAlignment TextAlignment { get => Get(nameof(TextAlignment), ContentAlignment.MiddleCenter); set => Set(nameof(TextAlignment), value); }

        public Image Image { get => ImageElement.Image; set => ImageElement.Image = value; }

        internal void Paint(Graphics g, Rectangle r, Font font, Color foreFallback)
        {
            if (!IsShown)
                return;
            ButtonFillElement.Paint(g, r, SystemColors.Control);
            if (ShowBorder)
                BorderElement.Paint(g, r, SystemColors.ControlDark);
            Image image = ImageElement.IsShown ? Image : null;
            // The image is always centred, with the text drawn over it; Telerik places them by
            // ImageAlignment, TextAlignment and TextImageRelation.
            if (image != null)
                g.DrawImage(image, r.X + (r.Width - image.Width) / 2, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);
            else if (Arrow != null)
                Arrow.Paint(g, r, foreFallback);
            Color fore = !TextElement.ForeColor.IsEmpty ? TextElement.ForeColor : !ForeColor.IsEmpty ? ForeColor : foreFallback;
            ElementPaint.Text(g, Text, Font ?? font, r, fore, TextAlignment);
        }
    }

    /// <summary>The drop-down button of a picker; Fill and Border name its fill and border.</summary>
    public class RadArrowButtonElement : RadButtonElement
    {
        public RadArrowButtonElement() : base(true) { }

        public FillPrimitive Fill => ButtonFillElement;

        public BorderPrimitive Border => BorderElement;
    }

    internal static class ElementPaint
    {
        internal static void Text(Graphics g, string text, Font font, Rectangle r, Color color, ContentAlignment align)
        {
            if (string.IsNullOrEmpty(text) || font == null || color.IsEmpty)
                return;
            // Text is always a single line with an ellipsis here; Telerik wraps it when TextWrap
            // is set.
            TextFormatFlags f = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            string a = align.ToString();
            f |= a.StartsWith("Top") ? TextFormatFlags.Top : a.StartsWith("Bottom") ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter;
            f |= a.EndsWith("Right") ? TextFormatFlags.Right : a.EndsWith("Center") ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left;
            r.Inflate(-2, 0);
            TextRenderer.DrawText(g, text, font, r, color, f);
        }
    }
}
