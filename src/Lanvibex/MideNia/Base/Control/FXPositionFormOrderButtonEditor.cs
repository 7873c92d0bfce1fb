/*
 * Paints grid cells as flat push buttons for rows whose data object is an FXOrderConsolidateItem.
 * It works through a Dapfor UITypeEditorEx that opts into custom cell painting and offers no edit
 * UI. Each constructor call reloads four theme colours into static fields, so every instance
 * shares the values from the latest construction. PaintCell chooses an inactive or an active look
 * from the row item's isActionEnabled flag. The active look adds a bevel and the cell text, while
 * the inactive look leaves the button blank.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using Lanvibex.OblaNor.Position;
using Lanvibex.Util;
using Lanvibex.Themes;
using Lanvibex.Preference;
using Dapfor.Net.Ui;
using Dapfor.Net.Editors;

using RS = Localization.Localizer;

namespace Lanvibex.MideNia.Base.Control
{
    class FXPositionFormOrderButtonEditor : UITypeEditorEx
    {
        /// <summary>
        /// These are static and shared by every instance, and each constructor call overwrites them
        /// with the current theme values.
        /// </summary>
        static private Color InactiveBackColor;
        static private Color ActiveBackColor;
        static private Color BackColor; 
        static private Color ForeColor; 

        public event EventHandler CellButtonClick;

        public FXPositionFormOrderButtonEditor()
        {  
            InactiveBackColor = FXStyle.ColorForKey("InactiveBackColor");
            ActiveBackColor = FXStyle.ColorForKey("ActiveBackColor");
            BackColor = FXStyle.ColorForKey("ConfirmButtonBackColor");
            ForeColor = FXStyle.ColorForKey("ConfirmButtonForeColor");
        }

        #region Redraw
        /// <summary>
        /// Returning true makes the grid send cell drawing to PaintCell.
        /// </summary>
        public override bool GetPaintCellSupported()
        {
            return true;
        }

        /// <summary>
        /// None means the cell offers no drop-down or modal editor and only paints.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }

        public override void PaintCell(PaintCellEventArgs e)
        {
            base.PaintCell(e);

            // Fills the whole cell first, so the one-pixel strip outside drawBounds on the right
            // and bottom shows the button back colour.
            e.Graphics.FillRectangle(new SolidBrush(BackColor), e.Cell.VirtualBounds);

            // Direct cast: a row holding another object type throws here, while a null data object
            // passes and gets the inactive look.
            FXOrderConsolidateItem consolidateItem = (FXOrderConsolidateItem)e.Cell.Row.DataObject;
            Rectangle drawArea = e.Cell.VirtualBounds;
            // Shrinks by one pixel because DrawRectangle covers Width+1 by Height+1 pixels. For
            // example, an 80x20 cell at X=0 gives a 79x19 rectangle whose border ends at pixel 79,
            // the cell's last column.
            Rectangle drawBounds = new Rectangle(drawArea.X, drawArea.Y, drawArea.Width - 1, drawArea.Height - 1);
            Rectangle buttonBounds = new Rectangle(drawArea.X + drawArea.Width / 2, drawArea.Y, drawArea.Width, drawArea.Height);

            StringFormat stringFormat = new StringFormat();
            // Centres text horizontally only, so the caption sits at the top of drawBounds.
            stringFormat.Alignment = StringAlignment.Center;
            Font userFont = FEPreferenceManager.MainPreference().DefaultFont; ;

            bool isEnable = consolidateItem != null && consolidateItem.isActionEnabled;
            string cellText = e.Cell.Text;

            #region Draw Button
            if (!isEnable)
            {
                e.Graphics.FillRectangle(new SolidBrush(InactiveBackColor), drawBounds);
                e.Graphics.DrawRectangle(new Pen(new SolidBrush(FXStyle.ColorForKey("GridDisableBorderColor")), 1), drawBounds);
                // Draws an empty string, so disabled buttons show no caption, then returns before
                // the caption draw at the end.
                e.Graphics.DrawString("", userFont, new SolidBrush(ForeColor), drawBounds, stringFormat);
                return;
            }
            else
            {
                e.Graphics.FillRectangle(new SolidBrush(BackColor), drawBounds);
                e.Graphics.DrawRectangle(new Pen(new SolidBrush(FXStyle.ColorForKey("GridDisableBorderColor")), 1), drawBounds);

                int left = drawBounds.X;
                int top = drawBounds.Y;
                int right = drawBounds.X + drawBounds.Width;
                int bottom = top + drawBounds.Height;

                // Light top and left edges with dark right and bottom edges give a raised look.
                // Each pair stops one pixel short, so the top-left corner gets the inner shadow
                // and the bottom-right corner gets the drop shadow.
                e.Graphics.DrawLine(new Pen(new SolidBrush(FXStyle.ColorForKey("GridInnerShadowColor")), 1), left, top, left, bottom - 1);
                e.Graphics.DrawLine(new Pen(new SolidBrush(FXStyle.ColorForKey("GridInnerShadowColor")), 1), left, top, right - 1, top);
                e.Graphics.DrawLine(new Pen(new SolidBrush(FXStyle.ColorForKey("GridDropShadowColor")), 1), right, top + 1, right, bottom);
                e.Graphics.DrawLine(new Pen(new SolidBrush(FXStyle.ColorForKey("GridDropShadowColor")), 1), left + 1, bottom, right, bottom);
            }
            #endregion

            e.Graphics.DrawString(cellText, userFont, new SolidBrush(ForeColor), drawBounds, stringFormat);
        }
        #endregion

        /// <summary>
        /// The base version reports every cell as enabled; PaintCell takes its look from the row
        /// item instead.
        /// </summary>
        protected virtual bool IsButtonEnabled(Cell cell)
        {
            return true;
        }
    }
}
