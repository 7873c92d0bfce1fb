using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Dapfor.Net.Editors;
using Dapfor.Net.Ui;
using Lanvibex.Preference;
using Lanvibex.Themes;

namespace Lanvibex.OblaNor.DapforGrid
{
    /// <summary>
    /// Grid cell editor that draws the cell as a button with the cell's text and raises
    /// CellButtonClick (with the cell as sender) when it is clicked. IsButtonEnabled decides per
    /// cell; a disabled button is drawn greyed without text and does nothing.
    /// </summary>
    public class FXDapforEditButton : UITypeEditorEx
    {
        public event EventHandler CellButtonClick;

        public override bool GetPaintCellSupported()
        {
            return true;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }

        public override void PaintCell(PaintCellEventArgs e)
        {
            // Removing text, image and back colour from the parts keeps base.PaintCell, called
            // last, from drawing the cell's own content over the button.
            e.Parts &= ~(PaintPart.Text | PaintPart.Image | PaintPart.BackColor);
            Rectangle bounds = e.Cell.VirtualBounds;
            // One pixel in from each edge, so the button frame stays inside the cell bounds.
            bounds.Inflate(-1, -1);
            if (IsButtonEnabled(e.Cell))
            {
                e.Render.Fill(FXStyle.ColorForKey("ConfirmButtonBackColor"), bounds, e.Graphics);
                // Light edge on left and top and shadow on right and bottom make an enabled button
                // look raised; a disabled one gets a flat frame.
                e.Render.DrawFrame(FXStyle.ColorForKey("GridInnerShadowColor"), bounds, ButtonBorderStyle.Solid, BorderSide.Left | BorderSide.Top, e.Graphics);
                e.Render.DrawFrame(FXStyle.ColorForKey("GridDropShadowColor"), bounds, ButtonBorderStyle.Solid, BorderSide.Right | BorderSide.Bottom, e.Graphics);
                TextRenderer.DrawText(e.Graphics, e.Cell.Text, FEPreferenceManager.MainPreference().DefaultFont, bounds,
                    FXStyle.ColorForKey("ConfirmButtonForeColor"), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            }
            else
            {
                e.Render.Fill(FXStyle.ColorForKey("InactiveBackColor"), bounds, e.Graphics);
                e.Render.DrawFrame(FXStyle.ColorForKey("GridDisableBorderColor"), bounds, ButtonBorderStyle.Solid, e.Graphics);
            }
            base.PaintCell(e);
        }

        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            if (IsButtonEnabled(cell) && CellButtonClick != null)
            {
                // The cell is the sender, so a handler can tell which row and column was clicked.
                CellButtonClick(cell, EventArgs.Empty);
            }
            // Committed is returned even when nothing was raised, so the edit always ends at once.
            return StopEditReason.Committed;
        }

        /// <summary>
        /// True for every cell here; an override that returns false changes both the drawing and
        /// the click.
        /// </summary>
        protected virtual bool IsButtonEnabled(Cell cell)
        {
            return true;
        }
    }
}
