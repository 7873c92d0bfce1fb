/*
 * Stores a piece of text with its font, brush, format and an optional angle, and draws it onto a
 * GDI+ Graphics. When the angle is not positive, the text is drawn at X,Y with TextFormat as
 * given. When the angle is positive, Draw measures the text and works out the bounding size of the
 * rotated text with ConverSize. GetRotatePoint then places the centre of that box inside
 * TextRectangle by the format's alignment, and Draw rotates the graphics about that point and
 * draws the text centred there. Only the rectangle-based constructor and Update overload set
 * TextRectangle and TextAngle together, which is what the rotated path reads.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace zalviVo.Drawing
{
    internal class FXDrawingText : FXDrawing
    {
        /// <summary>
        /// x坐标
        /// </summary>
        public float X { get; private set; }
        /// <summary>
        /// y坐标
        /// </summary>
        public float Y { get; private set; }
        /// <summary>
        /// 绘制矩形区域
        /// </summary>
        public Rectangle TextRectangle { get; private set; }
        /// <summary>
        /// 绘制的文本
        /// </summary>
        public string Text { get; private set; }
        /// <summary>
        /// 绘制文本的角度
        /// </summary>
        public float TextAngle { get; private set; }

        /// <summary>
        /// 文本字体
        /// </summary>
        public Font TextFont { get; private set; }
        /// <summary>
        /// 文本笔刷
        /// </summary>
        public Brush TextBrush { get; private set; }

        /// <summary>
        /// Set only by the overloads and setters that take a StringFormat; the other Update
        /// overloads keep the earlier value. The rotated path in Draw clones it, so it must be set
        /// before drawing at a positive angle.
        /// </summary>
        public StringFormat TextFormat { get; private set; }

        public FXDrawingText(string identifier, float x, float y, string text, Font textfont, Brush textbrush, StringFormat textformat, Rectangle region)
            : base(identifier)
        {
            Update(x, y, text, textfont, textbrush, textformat, region);
        }

        public FXDrawingText(string identifier, Rectangle layoutRectangle, string text, float angle, Font textfont, Brush textbrush, StringFormat textformat, Rectangle region)
            : base(identifier)
        {
            Update(layoutRectangle, text, angle, textfont, textbrush, textformat, region);
        }

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="g">Graphics对象</param>
        /// <param name="p">画笔</param>
        public override void Draw(Graphics g, Pen p)
        {
            // Only angles strictly above zero take the rotated path; zero or negative angles fall
            // through to the plain draw and TextRectangle is not used.
            if (TextAngle > 0)
            {
                SizeF sizeF = g.MeasureString(Text, TextFont);
                // Example: text measuring 100x20 at 90 degrees gives a 20x100 box, so the text is
                // aligned by its rotated extent.
                SizeF newSizeF = ConverSize(sizeF, TextAngle);
                PointF pointF = GetRotatePoint(newSizeF, TextRectangle, TextFormat);
                // The saved state is restored after drawing, so later drawings on the same
                // Graphics do not inherit the rotation.
                GraphicsState state = g.Save();
                Matrix matrix = g.Transform;
                // RotateAt builds on the current transform and turns about the anchor, so text
                // centred on the anchor spins in place.
                matrix.RotateAt(TextAngle, pointF);
                g.Transform = matrix;
                // After a rotated draw, X and Y hold the anchor centre rather than the rectangle's
                // top-left that Update stored.
                X = pointF.X;
                Y = pointF.Y;
                // The text is drawn centred on the anchor, since the anchor already accounts for
                // TextFormat's alignment inside TextRectangle.
                using (StringFormat centred = (StringFormat)TextFormat.Clone())
                {
                    centred.Alignment = StringAlignment.Center;
                    centred.LineAlignment = StringAlignment.Center;
                    g.DrawString(Text, TextFont, TextBrush, X, Y, centred);
                }
                g.Restore(state);
                return;
            }
            // X,Y is the layout origin here, and TextFormat decides how the text sits around it.
            g.DrawString(Text, TextFont, TextBrush, X, Y, TextFormat);
        }

        /// <summary>
        /// 更新上下文
        /// </summary>
        /// <param name="point"></param>
        /// <param name="text"></param>
        /// <param name="textfont"></param>
        /// <param name="textbrush"></param>
        /// <param name="region"></param>
        public void Update(Point point, string text, Font textfont, Brush textbrush, Rectangle region)
        {
            // The Point overloads copy the integer coordinates into the float X,Y properties.
            this.X = point.X;
            this.Y = point.Y;
            this.Text = text;
            this.TextFont = textfont;
            this.TextBrush = textbrush;
            // drawRegion is a base-class field; every Update overload replaces it.
            drawRegion = region;
        }

        public void Update(Point point, string text, Font textfont, Brush textbrush, StringFormat textformat, Rectangle region)
        {
            this.X = point.X;
            this.Y = point.Y;
            this.Text = text;
            this.TextFont = textfont;
            this.TextBrush = textbrush;
            this.TextFormat = textformat;
            drawRegion = region;
        }

        public void Update(float x, float y, string text, Font textfont, Brush textbrush, Rectangle region)
        {
            this.X = x;
            this.Y = y;
            this.Text = text;
            this.TextFont = textfont;
            this.TextBrush = textbrush;
            drawRegion = region;
        }

        public void Update(float x, float y, string text, Font textfont, Brush textbrush, StringFormat textformat, Rectangle region)
        {
            this.X = x;
            this.Y = y;
            this.Text = text;
            this.TextFont = textfont;
            this.TextBrush = textbrush;
            this.TextFormat = textformat;
            drawRegion = region;
        }

        public void Update(Rectangle layoutRectangle, string text, float angle, Font textfont, Brush textbrush, StringFormat textformat, Rectangle region)
        {
            X = layoutRectangle.Left;
            Y = layoutRectangle.Top;
            TextRectangle = layoutRectangle;
            Text = text;
            TextAngle = angle;
            TextFont = textfont;
            TextBrush = textbrush;
            TextFormat = textformat;
            drawRegion = region;
        }

        /// <summary>
        /// 更新绘制的区域
        /// </summary>
        /// <param name="region"></param>
        public void UpdateRegion(Rectangle region)
        {
            this.drawRegion = region;
        }

        /// <summary>
        /// 更新绘制的文本
        /// </summary>
        /// <param name="text"></param>
        public void UpdateText(string text)
        {
            this.Text = text;
        }

        /// <summary>
        /// 更新文本字体
        /// </summary>
        /// <param name="textfont"></param>
        public void UpdateTextFont(Font textfont)
        {
            this.TextFont = textfont;
        }

        /// <summary>
        /// 更新文本笔刷
        /// </summary>
        /// <param name="textbrush"></param>
        public void UpdateTextBrush(SolidBrush textbrush)
        {
            // Takes only a SolidBrush, although TextBrush accepts any Brush.
            this.TextBrush = textbrush;
        }

        public void UpdateTextFormat(StringFormat textformat)
        {
            this.TextFormat = textformat;
        }

        public void UpdateTextAngle(float textangle)
        {
            // This has an effect only with a layout rectangle set; without one, TextRectangle
            // stays empty at the origin and the anchor is worked out from that.
            this.TextAngle = textangle;
        }

        public void UpdateTextLayout(Rectangle textlayout)
        {
            this.TextRectangle = textlayout;
        }

        /// <summary>
        /// 转换Size
        /// </summary>
        /// <param name="size"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        private SizeF ConverSize(SizeF size, float angle)
        {
            // The corners are centred on the origin so that rotating about the origin keeps the
            // box centred and only its extent changes.
            PointF[] rectpoints = new PointF[]{
                new PointF(-size.Width / 2, -size.Height / 2),
                new PointF(-size.Width / 2, size.Height / 2),
                new PointF(size.Width / 2, size.Height / 2),
                new PointF(size.Width / 2, -size.Height / 2)
            };

            Matrix matrix = new Matrix();
            matrix.Rotate(angle);
            matrix.TransformPoints(rectpoints);
            // Min and max over the four rotated corners give the axis-aligned bounds. Example:
            // 100x20 at 45 degrees gives about 84.9 by 84.9, since each side is (100+20)·cos45.
            float left = float.MaxValue, right = float.MinValue;
            float top = float.MaxValue, bottom = float.MinValue;
            foreach (PointF pointf in rectpoints)
            {
                if (pointf.X > right)
                    right = pointf.X;
                if (pointf.X < left)
                    left = pointf.X;
                if (pointf.Y > bottom)
                    bottom = pointf.Y;
                if (pointf.Y < top)
                    top = pointf.Y;
            }
            return new SizeF(right - left, bottom - top);
        }

        private PointF GetRotatePoint(SizeF size, Rectangle layoutRectangle, StringFormat format)
        {
            PointF pointF = new PointF();
            StringAlignment horind = format.Alignment;
            StringAlignment verind = format.LineAlignment;
            // Near puts the box's left edge on the rectangle's left, Far puts its right edge on
            // the right, and Center uses the midpoint. Example: Left 10, Right 110 and box width
            // 20 give 20, 60 and 100.
            switch (horind)
            {
                case StringAlignment.Near:
                    pointF.X = layoutRectangle.Left + size.Width / 2;
                    break;
                case StringAlignment.Center:
                    pointF.X = (layoutRectangle.Left + layoutRectangle.Right) / 2f;
                    break;
                case StringAlignment.Far:
                    pointF.X = layoutRectangle.Right - size.Width / 2;
                    break;
                default:
                    break;
            }
            // The same rule applies vertically with LineAlignment, using Top and Bottom and the
            // box height.
            switch (verind)
            {
                case StringAlignment.Near:
                    pointF.Y = layoutRectangle.Top + size.Height / 2;
                    break;
                case StringAlignment.Center:
                    pointF.Y = (layoutRectangle.Top + layoutRectangle.Bottom) / 2f;
                    break;
                case StringAlignment.Far:
                    pointF.Y = layoutRectangle.Bottom - size.Height / 2;
                    break;
                default:
                    break;
            }
            return pointF;
        }
    }
}
