/*
 * Sets up Telerik RadGridView-based grids for position data and formats their cells during
 * CellFormatting. PreparePositionDataGrid rebuilds the column set.
 * PreparePositionCellAppearanceDelegate hooks a handler that gives position rows pending,
 * profit-and-loss and alternating colours. The public button-formatting methods are themselves
 * CellFormatting handlers for command button cells: an order action button, a hedge settle edit
 * button, and auto or custom reduce toggles. Each reads the row's bound item or the cell value to
 * choose colours and captions, then styles the button through SetButtonColor, which overrides the
 * border primitive's theme values for each side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanvibex.OblaNor.Position;
using Lanvibex.OblaNor.TelerikGrid;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.Preference;
using Lanvibex.Themes;
using RS = Localization.Localizer;
using Telerik.WinControls.UI;

namespace Lanvibex.Util
{
    internal static class TelerikGridHelper
    {
        /// <summary>
        /// Defaults to configurable, movable columns through the overloads below.
        /// </summary>
        public static void PreparePositionDataGrid(FXTRadGrid grid, IEnumerable<FXGridColumn> columns)
        {
            PreparePositionDataGrid(grid, columns, true);
        }

        public static void PreparePositionDataGrid(FXTRadGrid grid, IEnumerable<FXGridColumn> columns,
            bool isConfigurable)
        {
            PreparePositionDataGrid(grid, columns, isConfigurable, true);
        }

        public static void PreparePositionDataGrid(FXTRadGrid grid, IEnumerable<FXGridColumn> columns,
            bool isConfigurable, bool isMovable)
        {
            // Existing columns are removed first, so a repeated call replaces the layout instead
            // of appending to it.
            grid.Columns.Clear();
            foreach (FXGridColumn c in columns)
            {
                grid.AddColumn(c);
                // Columns keep the order of the sequence; users may drag them only when isMovable
                // is true, set after AddColumn has registered each one.
                c.Column.AllowReorder = isMovable;
            }
            grid.UpdateColor();
            // Only one row can be selected at a time.
            grid.MultiSelect = false;
        }

        public static void PreparePositionCellAppearanceDelegate(FXTRadGrid grid, IEnumerable<FXGridColumn> columns)
        {
            PreparePositionCellAppearanceDelegate(grid, columns, false);
        }

        public static void PreparePositionCellAppearanceDelegate(FXTRadGrid grid, IEnumerable<FXGridColumn> columns,
            bool useSettleSideColoring)
        {
            // Each call adds another handler. The column sequence is captured and walked again on
            // every formatting event, so the profit-and-loss set reflects the list's current
            // contents.
            grid.CellFormatting += (sender, e) =>
                {
                    PaintCellDelegate(e, useSettleSideColoring, GetPLColumnsID(columns));
                };
        }

        /// <summary>
        /// Telerik columns are matched by Name, which PaintCellDelegate compares against
        /// ColumnInfo.Name.
        /// </summary>
        private static List<String> GetPLColumnsID(IEnumerable<FXGridColumn> columns)
        {
            List<String> plColumnIDs = new List<string>();
            foreach (FXGridColumn c in columns)
            {
                if (c.IsPL)
                    plColumnIDs.Add(c.Column.Name);
            }
            return plColumnIDs;
        }

        private static void PaintCellDelegate(CellFormattingEventArgs e, bool useSettleSideColoring, List<String> PLColumnIDs)
        {
            if (e.CellElement.ColumnInfo != null)
            {
                // A direct cast: a row bound to another type throws InvalidCastException, while a
                // row with no bound item is skipped.
                var fxItem = (FXPositionGridData)e.CellElement.RowInfo.DataBoundItem;
                if (fxItem != null)
                {
                    Color foreColor = FXStyle.ColorForKey("ForeColor");
                    // POSITION rows are pending when IsOpenPending accepts their status; every
                    // other type is tested with IsClosePending. Pending rows get the pending
                    // colours in every column.
                    if (fxItem.positionType == FXPositionType.POSITION)
                    {
                        if (OrderHelper.IsOpenPending(fxItem.nOrderStatus))
                        {
                            Color backColor = FXStyle.ColorForKey("PendingOrderBackColor");
                            e.CellElement.BackColor = backColor;
                            foreColor = FXStyle.ColorForKey("PendingOrderForeColor");
                        }
                        else
                        {
                            if (PLColumnIDs.Contains(e.CellElement.ColumnInfo.Name) && e.CellElement.Value != null)
                                foreColor = FXStyle.GetPLColor(e.CellElement.Value.ToString());
                            // Rows whose IsOdd is true take GridEvenRowColor and the rest
                            // GridOddRowColor. BackColor is written on every path for a data row,
                            // so the result does not depend on what an earlier pass left on the
                            // element.
                            if (e.CellElement.RowInfo.IsOdd)
                                e.CellElement.BackColor = FXStyle.ColorForKey("GridEvenRowColor");
                            else
                                e.CellElement.BackColor = FXStyle.ColorForKey("GridOddRowColor");
                        }
                    }
                    else
                        if (OrderHelper.IsClosePending(fxItem.nOrderStatus))
                        {
                            Color backColor = FXStyle.ColorForKey("PendingOrderBackColor");
                            e.CellElement.BackColor = backColor;
                            foreColor = FXStyle.ColorForKey("PendingOrderForeColor");
                        }
                        else
                        {
                            if (PLColumnIDs.Contains(e.CellElement.ColumnInfo.Name) && e.CellElement.Value != null)
                                foreColor = FXStyle.GetPLColor(e.CellElement.Value.ToString());
                            if (e.CellElement.RowInfo.IsOdd)
                                e.CellElement.BackColor = FXStyle.ColorForKey("GridEvenRowColor");
                            else
                                e.CellElement.BackColor = FXStyle.ColorForKey("GridOddRowColor");
                        }
                    // Defaults to the theme's ForeColor for non-pending cells outside the
                    // profit-and-loss columns or with a null value.
                    e.CellElement.ForeColor = foreColor;
                }
            }
        }

        /// <summary>
        /// Uses one colour for all four border sides.
        /// </summary>
        private static void SetButtonColor(RadButtonElement button, Color backColor, Color borderColor)
        {
            SetButtonColor(button, backColor, borderColor, borderColor);
        }

        /// <summary>
        /// Fills the button, shows its border and sets the style to four separate sides, so each
        /// side takes its own colour: top and left get borderTopLeftColor, bottom and right get
        /// borderBottomRightColor. The values are applied as theme overrides on BorderPrimitive.
        /// </summary>
        private static void SetButtonColor(RadButtonElement button, Color backColor, Color borderTopLeftColor, Color borderBottomRightColor)
        {
            button.ButtonFillElement.BackColor = backColor;
            button.ShowBorder = true;
            button.SetThemeValueOverride(Telerik.WinControls.Primitives.BorderPrimitive.BorderBoxStyleProperty, Telerik.WinControls.BorderBoxStyle.FourBorders, "",
                typeof(Telerik.WinControls.Primitives.BorderPrimitive));
            button.SetThemeValueOverride(Telerik.WinControls.Primitives.BorderPrimitive.TopColorProperty, borderTopLeftColor, "",
                typeof(Telerik.WinControls.Primitives.BorderPrimitive));
            button.SetThemeValueOverride(Telerik.WinControls.Primitives.BorderPrimitive.LeftColorProperty, borderTopLeftColor, "",
                typeof(Telerik.WinControls.Primitives.BorderPrimitive));
            button.SetThemeValueOverride(Telerik.WinControls.Primitives.BorderPrimitive.BottomColorProperty, borderBottomRightColor, "",
                typeof(Telerik.WinControls.Primitives.BorderPrimitive));
            button.SetThemeValueOverride(Telerik.WinControls.Primitives.BorderPrimitive.RightColorProperty, borderBottomRightColor, "",
                typeof(Telerik.WinControls.Primitives.BorderPrimitive));
        }

        public static void FXPositionFormOrderButtonFormatting(object sender, CellFormattingEventArgs e)
        {
            // Acts only on a command column named sAction, and the cast to GridCommandCellElement
            // relies on that command column check; other cells pass through unchanged.
            if ((e.CellElement.ColumnInfo.Name == "sAction" && e.CellElement.ColumnInfo as GridViewCommandColumn != null))
            {
                RadButtonElement button = ((GridCommandCellElement)e.CellElement).CommandButton;
                Color inactiveBackColor = FXStyle.ColorForKey("InactiveBackColor");
                Color activeBackColor = FXStyle.ColorForKey("ActiveBackColor");
                Color moveButtonBackColor = FXStyle.ColorForKey("ConfirmButtonBackColor");
                Color moveButtonForeColor = FXStyle.ColorForKey("ConfirmButtonForeColor");

                var orderConsolidateItem = (FXOrderConsolidateItem)e.Row.DataBoundItem;

                // No bound item, or an item with isActionEnabled false, gives an InactiveBackColor
                // fill with GridDisableBorderColor borders, and the font is left unchanged.
                if (orderConsolidateItem == null || !orderConsolidateItem.isActionEnabled)
                {
                    SetButtonColor(button, inactiveBackColor, FXStyle.ColorForKey("GridDisableBorderColor"));
                    button.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                }
                else
                {
                    // An enabled action gets the ConfirmButtonBackColor fill, the inner shadow
                    // colour on top and left, the drop shadow colour on bottom and right, and the
                    // preference manager's default font.
                    SetButtonColor(button, moveButtonBackColor, FXStyle.ColorForKey("GridDisableBorderColor"));
                    button.BorderElement.TopShadowColor = FXStyle.ColorForKey("GridInnerShadowColor");
                    button.BorderElement.LeftShadowColor = FXStyle.ColorForKey("GridInnerShadowColor");
                    button.BorderElement.BottomShadowColor = FXStyle.ColorForKey("GridDropShadowColor");
                    button.BorderElement.RightShadowColor = FXStyle.ColorForKey("GridDropShadowColor");

                    button.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    button.Font = FEPreferenceManager.MainPreference().DefaultFont;
                }
            }
        }

        public static void HedgeSettleEditButtonFormatting(object sender, CellFormattingEventArgs e)
        {
            // Always styled as enabled, with the localised Hedge Settle caption.
            FXDapforEditButtonFormatting(sender, e, true, RS.T("Hedge Settle"));
        }

        private static void FXDapforEditButtonFormatting(object sender, CellFormattingEventArgs e, bool enabled, string text)
        {
            // Any command column is styled, whatever its name.
            if (e.CellElement.ColumnInfo as GridViewCommandColumn != null)
            {
                RadButtonElement button = ((GridCommandCellElement)e.CellElement).CommandButton;
                Color buttonForeColor = FXStyle.ColorForKey("ConfirmButtonForeColor");
                Color buttonBackColor = FXStyle.ColorForKey("ConfirmButtonBackColor");
                Color buttonBorderColor = FXStyle.ColorForKey("ConfirmButtonTopShadowColor");

                // Enabled buttons use the confirm colour set, disabled ones the disable set.
                if (enabled)
                {
                    buttonForeColor = FXStyle.ColorForKey("ConfirmButtonForeColor");
                    buttonBackColor = FXStyle.ColorForKey("ConfirmButtonBackColor");
                    buttonBorderColor = FXStyle.ColorForKey("ConfirmButtonTopShadowColor");
                }
                else
                {
                    buttonForeColor = FXStyle.ColorForKey("DisableButtonForeColor");
                    buttonBackColor = FXStyle.ColorForKey("DisableButtonBackColor");
                    buttonBorderColor = FXStyle.ColorForKey("DisableButtonBorderColor");
                }

                // The border is drawn in the fill colour, so only the shadows mark the edge: fill
                // colour on top and left, black on bottom and right.
                SetButtonColor(button, buttonBackColor, buttonBackColor);

                button.BorderElement.TopShadowColor = buttonBackColor;
                button.BorderElement.LeftShadowColor = buttonBackColor;
                button.BorderElement.BottomShadowColor = Color.Black;
                button.BorderElement.RightShadowColor = Color.Black;

                button.TextElement.ForeColor = buttonForeColor;
                button.Text = text;

                button.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            }
        }

        public static void FXHedgeSettleSelectButtonFormatting(object sender, CellFormattingEventArgs e)
        {
            // Rows without a bound item are left as they are. There is no column type check, so
            // the cell must be a GridCommandCellElement or the cast throws InvalidCastException.
            var settleItem = (FXHedgeSettleItem)e.Row.DataBoundItem;
            if (settleItem == null)
                return;

            RadButtonElement button = ((GridCommandCellElement)e.CellElement).CommandButton;
            Color backColor = FXStyle.ColorForKey("BackColor");
            Color buttonForeColor = FXStyle.ColorForKey("ConfirmButtonForeColor");
            Color borderColor = FXStyle.ColorForKey("InactiveColor");
            Color borderTopLeftColor = FXStyle.ColorForKey("ConfirmButtonBackColor");
            // borderBottomRightColor equals borderTopLeftColor, so both branches below give a
            // BackColor fill with a ConfirmButtonBackColor border. A button that cannot reduce
            // keeps the fill and border it already had.
            Color borderBottomRightColor = borderTopLeftColor;
            Color textBorderColor = backColor;
            Color textColor = borderColor;

            if (settleItem.CanReduce)
            {
                // The cell value is unboxed as bool, so a reducible row needs a non-null bool
                // value here.
                if ((bool)e.CellElement.Value)
                {
                    SetButtonColor(button, textBorderColor, borderTopLeftColor);
                }
                else
                {
                    SetButtonColor(button, textBorderColor, borderBottomRightColor);
                }
            }

            button.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;

            if (settleItem.CanReduce)
            {
                // A true (selected) toggle shows its caption in ConfirmButtonForeColor and a false
                // one in ConfirmButtonBackColor. For example, a ticked Auto Reduce shows in the
                // confirm fore colour.
                Color color = borderBottomRightColor;
                if ((bool)e.CellElement.Value)
                {
                    color = buttonForeColor;
                }

                // Only bAutoReduce and bCustomReduce get a caption and colour; any other column
                // keeps its current text and colour.
                if (e.Column.Name == "bAutoReduce")
                {
                    button.Text = RS.T("Auto Reduce");
                    button.TextElement.ForeColor = color;
                }
                else if (e.Column.Name == "bCustomReduce")
                {
                    button.Text = RS.T("Custom Reduce");
                    button.TextElement.ForeColor = color;
                }
            }
            else
            {
                // Rows that cannot reduce show N/A in InactiveColor, whichever column it is.
                button.Text = RS.T("N/A");
                button.TextElement.ForeColor = textColor;
            }
        }
    }
}
