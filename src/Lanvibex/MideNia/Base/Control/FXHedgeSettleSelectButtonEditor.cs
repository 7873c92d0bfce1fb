/*
 * Draws a grid row's reduce-option cell for an FXHedgeSettleItem as a flat button, painting its
 * fill, frame and localized caption itself. It then hands the remaining paint parts to the base
 * editor. Whether the item can reduce decides between a button look and a plain "N/A" caption. The
 * cell's bool value decides between the highlighted and the inactive button style.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Lanvibex.OblaNor.Position;
using Lanvibex.Themes;
using Dapfor.Net.Editors;
using Dapfor.Net.Ui;
using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Base.Control
{
    class FXHedgeSettleSelectButtonEditor : UITypeEditorEx
    {
        public override bool GetPaintCellSupported()
        {
            return true;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // With no edit style, the grid opens no drop-down or dialog editor for this cell; only
            // its painting is customised.
            return UITypeEditorEditStyle.None;
        }

        public override void PaintCell(PaintCellEventArgs e)
        {
            var item = (FXHedgeSettleItem)e.Cell.Row.DataObject;
            if (item == null)
            {
                base.PaintCell(e);
                return;
            }

            var textColor = FXStyle.ColorForKey("BackColor");
            var highlightTextColor = FXStyle.ColorForKey("ConfirmButtonForeColor");
            var inactiveForeColor = FXStyle.ColorForKey("InactiveColor");
            var backColor = FXStyle.ColorForKey("ConfirmButtonBackColor");

            var highlightBackColor = backColor;
            var innerFrameColor = backColor;
            var inactiveBackColor = textColor;

            // Text and image parts are removed so the base painter at the end does not draw the
            // raw cell value over the caption drawn below.
            e.Parts &= ~(PaintPart.Text | PaintPart.Image);

            var bounds = e.Cell.VirtualBounds;
            // Shrinks the button 2 pixels at the top and 2 at the bottom, so a 20-pixel-high cell
            // gets a 16-pixel button.
            bounds.Inflate(0, -2);

            if (item.CanReduce)
            {
                // The cell value must be a boxed bool, because the unboxing cast throws on null or
                // on any other type.
                if ((bool)e.Cell.Value)
                {
                    e.Render.Fill(highlightBackColor, bounds, e.Graphics);
                    e.Render.DrawFrame(backColor, bounds, ButtonBorderStyle.Solid, BorderSide.Left | BorderSide.Top, e.Graphics);
                    e.Render.DrawFrame(backColor, bounds, ButtonBorderStyle.Solid, BorderSide.Right | BorderSide.Bottom, e.Graphics);
                }
                else
                {
                    e.Render.Fill(inactiveBackColor, bounds, e.Graphics);
                    e.Render.DrawFrame(innerFrameColor, bounds, ButtonBorderStyle.Solid, e.Graphics);
                }
            }

            var font = e.Font == null ? e.Render.DefaultFont : e.Font;

            if (font != null)
            {
                // BackColor is dropped only when a caption is drawn; with no font, the final base
                // call still repaints the background over the fill and frame.
                e.Parts &= ~PaintPart.BackColor;

                var sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;

                var rectangle = bounds;
                // Lifts the caption 2 pixels inside the shrunken button.
                rectangle.Y -= 2;

                if (item.CanReduce)
                {
                    var foreColor = innerFrameColor;
                    if ((bool)e.Cell.Value)
                    {
                        foreColor = highlightTextColor;
                    }

                    // Only these two column ids get a caption, so a reducible item in any other
                    // column shows the button with no text.
                    if (e.Cell.Column.Id == "bAutoReduce")
                    {
                        e.Graphics.DrawString(RS.T("Auto Reduce"), font, new SolidBrush(foreColor), rectangle, sf);
                    }
                    else if (e.Cell.Column.Id == "bCustomReduce")
                    {
                        e.Graphics.DrawString(RS.T("Custom Reduce"), font, new SolidBrush(foreColor), rectangle, sf);
                    }
                }
                else
                {
                    // Items that cannot reduce get no fill or frame, only this caption in the
                    // inactive colour.
                    e.Graphics.DrawString(RS.T("N/A"), font, new SolidBrush(inactiveForeColor), rectangle, sf);
                }
            }

            base.PaintCell(e);
        }

        protected virtual bool IsButtonEnabled(Cell cell)
        {
            return true;
        }
    }
}
