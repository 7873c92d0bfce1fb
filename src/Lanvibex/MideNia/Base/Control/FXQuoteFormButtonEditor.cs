/*
 * Draws a grid's quote price cells as buttons for an FXProductQuoteItem and turns a cell edit into
 * a real clickable button. PaintCell chooses a raised or a flat look from the item's active and
 * tradable flags. It then draws the price through PipetteHelper, clipped to the cell. When the
 * grid starts editing, EditCell places an FXQuoteButton over the cell; a click on it raises
 * CellButtonClick and closes the edit as committed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using RS = Localization.Localizer;
using Lanvibex.Themes;
using Lanvibex.Util;
using Dapfor.Net.Editors;
using Dapfor.Net.Ui;

namespace Lanvibex.MideNia.Base.Control
{
    class FXQuoteFormButtonEditor : UITypeEditorEx
    {
        /// <summary>
        /// Raised with the clicked Cell as sender and empty args, so handlers reach the row through
        /// the sender.
        /// </summary>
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
            var item = (Lanvibex.OblaNor.Quote.FXProductQuoteItem)e.Cell.Row.DataObject;
            if (item == null)
            {
                base.PaintCell(e);
                return;
            }


            var inactiveBackColor = FXStyle.ColorForKey("InactiveBackColor");
            var activeBackColor = FXStyle.ColorForKey("ActiveBackColor");

            // Bid and Ask columns take their fill colour from the item; any other column keeps the
            // theme's ActiveBackColor.
            if (e.Cell.Column.Id == "Bid")
            {
                activeBackColor = item.BidColor;
            }
            else if (e.Cell.Column.Id == "Ask")
            {
                activeBackColor = item.AskColor;
            }
            var gridDisableBorderColor = FXStyle.ColorForKey("GridDisableBorderColor");
            var gridInnerShadowColor = FXStyle.ColorForKey("GridInnerShadowColor");
            var gridDropShadowColor = FXStyle.ColorForKey("GridDropShadowColor");
            var advancedQuoteForeColor = FXStyle.ColorForKey("AdvancedQuoteForeColor");

            
            e.Parts &= ~(PaintPart.Text | PaintPart.Image);

            // Active and tradable items get a raised look, with the inner shadow on the left and
            // top and the drop shadow on the right and bottom. All other items get a flat fill
            // with a single border.
            if (item.IsActive && item.Tradable)
            {
                e.Render.Fill(activeBackColor, e.Cell.VirtualBounds, e.Graphics);
                e.Render.DrawFrame(gridInnerShadowColor, e.Cell.VirtualBounds, ButtonBorderStyle.Solid, BorderSide.Left | BorderSide.Top, e.Graphics);
                e.Render.DrawFrame(gridDropShadowColor, e.Cell.VirtualBounds, ButtonBorderStyle.Solid, BorderSide.Right | BorderSide.Bottom, e.Graphics);
            }
            else
            {
                e.Render.Fill(inactiveBackColor, e.Cell.VirtualBounds, e.Graphics);
                e.Render.DrawFrame(gridDisableBorderColor, e.Cell.VirtualBounds, ButtonBorderStyle.Solid, e.Graphics);
            }

            var font = e.Font == null ? e.Render.DefaultFont : e.Font;

            if (font != null)
            {
                // The background part is dropped only when the price is drawn; with no font, the
                // base call repaints the background.
                e.Parts &= ~PaintPart.BackColor;

                // The cell value must be a decimal or null, and a null price is passed on together
                // with "N/A" as its null text.
                var priceValue = (decimal?)e.Cell.Value;
                var pipette = item.PipetteDecimal;
                var decimalPlace = item.DecimalPlace;

                // With a 9-point font, these give a 10-point regular font and a 15-point bold
                // font; each is disposed after the draw.
                using (var boldFont = new Font(font.FontFamily, font.Size + 1))
                {
                    using (var largeFont = new Font(font.FontFamily, font.Size + 6, FontStyle.Bold))
                    {
                        using (var priceTextBrush = new SolidBrush(advancedQuoteForeColor))
                        {
                            // Clipping keeps the enlarged price text inside the cell, and
                            // ResetClip restores the full area before the base paint.
                            e.Graphics.SetClip(e.Cell.VirtualBounds);
                            // The 2 sits in the position where FXQuoteLabel passes its
                            // EnlargeDigits, so this value is fixed here rather than configurable.
                            PipetteHelper.DrawPipetteText(priceValue, pipette, 2, decimalPlace, RS.T("N/A"), e.Graphics, e.Cell.VirtualBounds, boldFont, largeFont,
                                boldFont, priceTextBrush);
                            e.Graphics.ResetClip();
                        }
                    }
                }
            }
            base.PaintCell(e);
        }

        public override StopEditReason EditCell(IGridEditorService service, Cell cell, StartEditReason reason)
        {
            // IsButtonEnabled returns true in this class, so the else branch runs only in a
            // subclass that overrides it.
            if (IsButtonEnabled(cell))
            {
                var control = new FXQuoteButton();
                control.Text = cell.Text;
                // The using block disposes the button once CellEditControl returns.
                using (control)
                {
                    control.Click += (sender, e) =>
                    {
                        if (CellButtonClick != null)
                        {
                            CellButtonClick.Invoke(cell, EventArgs.Empty);
                        }

                        // Closing as Committed right after raising the event ends the edit, so the
                        // button does not stay over the cell.
                        service.CloseCellControl(StopEditReason.Committed);
                    };

                    return service.CellEditControl(control, cell.VirtualBounds, reason);
                }
            }
            else
            {
                // A disabled cell closes any open control and falls back to the base editor,
                // always reporting Mouse as the start reason whatever triggered the edit.
                service.CloseCellControl(StopEditReason.Autoclose);
                return base.EditCell(service, cell, StartEditReason.Mouse);
            }
        }

        protected virtual bool IsButtonEnabled(Cell cell)
        {
            return true;
        }
    }
}
