/*
 * A grid cell editor that draws its cell as a bevelled button, labelled with the cell's column
 * name and colored from the theme. The constructor loads four colors into static fields, so each
 * new instance overwrites the values that every instance paints with. PaintCell does all the
 * drawing, and no edit UI is offered.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using Dapfor.Net.Editors;
using Dapfor.Net.Ui;

using Lanvibex.Preference;

using Lanvibex.Themes;
using Lanvibex.Util;

namespace Lanvibex.MideNia.Base.Control
{
    class FXPortfolioSummaryFormOrderButtonEditor : UITypeEditorEx
    {
        private static Color InactiveBackColor;
        private static Color ActiveBackColor;
        private static Color BackColor;
        private static Color ForeColor;

        public FXPortfolioSummaryFormOrderButtonEditor()
        {
            
            InactiveBackColor = FXStyle.ColorForKey("InactiveBackColor");
            ActiveBackColor = FXStyle.ColorForKey("ActiveBackColor");
            BackColor = FXStyle.ColorForKey("ConfirmButtonBackColor");
            ForeColor = FXStyle.ColorForKey("ConfirmButtonForeColor");
        }


        public event EventHandler CellButtonClick;
        
        public override bool GetPaintCellSupported()
        {
            return true;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // None means the grid opens no drop-down or dialog for this cell.
            return UITypeEditorEditStyle.None;
        }

        public override void PaintCell(PaintCellEventArgs e)
        {
            // The default cell rendering runs first, then the fills below paint over it
            // completely.
            base.PaintCell(e);

            // Way-too Hackish... this leaves button draw only in one place on the area of the cell. Might need to keep
            // track of the owning grid, and the row/col index to more explicitly identify which cell is drawing the button
            // if this approach proves insufficient

            e.Graphics.FillRectangle(new SolidBrush(BackColor), e.Cell.VirtualBounds);
            Rectangle rect = e.Cell.VirtualBounds;
            // Shrunk by one pixel because DrawRectangle covers Width + 1 by Height + 1 pixels. For
            // a 100 × 20 cell at the origin, the border spans 0..99 and 0..19, which stays inside
            // the cell.
            var modRect = new Rectangle(rect.X, rect.Y, rect.Width-1, rect.Height-1);
                        
            StringFormat text_format = new StringFormat();

            // Only horizontal alignment is set, so the label is centered across the button but
            // sits at its top.
            text_format.Alignment = StringAlignment.Center;

            

            Font f = FEPreferenceManager.MainPreference().DefaultFont;
            // Despite the variable name, this holds the column's name, so every cell in a column
            // shows the same label.
            String rowname = e.Cell.Column.Name;

            //button 1
            e.Graphics.FillRectangle(new SolidBrush(BackColor), modRect);
            e.Graphics.DrawRectangle(new Pen(new SolidBrush(FXStyle.ColorForKey("GridDisableBorderColor")), 1.0f), modRect);
            var x1 = modRect.X;
            var y1 = modRect.Y;
            var x2 = modRect.X + modRect.Width;
            var y2 = y1 + modRect.Height;

            // Light lines on the left and top and dark lines on the right and bottom are drawn
            // over the border to form the bevel. x2 and y2 are the right and bottom pixels of that
            // border.
            e.Graphics.DrawLine(new Pen(new SolidBrush(FXStyle.ColorForKey("GridInnerShadowColor")), 1.0f), x1, y1, x1, y2 - 1);
            e.Graphics.DrawLine(new Pen(new SolidBrush(FXStyle.ColorForKey("GridInnerShadowColor")), 1.0f), x1, y1, x2 - 1, y1);
            e.Graphics.DrawLine(new Pen(new SolidBrush(FXStyle.ColorForKey("GridDropShadowColor")), 1.0f), x2, y1 + 1, x2, y2);
            e.Graphics.DrawLine(new Pen(new SolidBrush(FXStyle.ColorForKey("GridDropShadowColor")), 1.0f), x1 + 1, y2, x2, y2);

            e.Graphics.DrawString(rowname, f, new SolidBrush(ForeColor), modRect, text_format);
        }


        /// <summary>
        /// Returns true for every cell; a subclass can override it to decide per cell.
        /// </summary>
        protected virtual bool IsButtonEnabled(Cell cell)
        {
            return true;
        }
    }
}
