/*
 * Prepares Dapfor grids that show position rows and sizes them to their content. The prepare
 * overloads attach a header, apply the parent form's colours and then add the given columns. The
 * appearance overloads hook PaintCell and RowAdded, so each position row is coloured by its order
 * status, its profit-and-loss columns and its visible index. The FXTGridControl and plain Grid
 * overloads do this setup through different members of each grid. AdjustSize and
 * ApplyDefaultSettings are extension methods: one measures headers and rows to fit the grid, the
 * other switches off interaction features.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Lanvibex.Themes;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using RS = Localization.Localizer;
using Dapfor.Net;
using Dapfor.Net.Ui;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.OblaNor.Position;
using Lanvibex.OblaNor.DapforGrid;
using System.Windows.Forms;

namespace Lanvibex.Util
{
    internal static class DapforGridHelper
    {
        /// <summary>
        /// Defaults to a configurable header with movable columns, through the two overloads below.
        /// </summary>
        public static void PreparePositionDataGrid(FXTGridControl grid, IEnumerable<FXGridColumn> columns, Header header, FXBaseForm  parentForm)
        {
            PreparePositionDataGrid(grid, columns, header, parentForm, true);

        }

        public static void PreparePositionDataGrid(FXTGridControl grid, IEnumerable<FXGridColumn> columns, Header header, FXBaseForm parentForm, bool isConfigurable)
        {
            PreparePositionDataGrid(grid, columns, header, parentForm, isConfigurable, true);
        }

        public static void PreparePositionDataGrid(FXTGridControl grid, IEnumerable<FXGridColumn> columns, Header header, FXBaseForm parentForm, bool isConfigurable, bool isMovable)
        {
            // The header flag and the grid's header are set, and UpdateColor runs, before any
            // column exists, so each column is added to a header the grid already holds.
            header.Configurable = isConfigurable;
            grid.SetGridHeader(header);
            parentForm.UpdateColor(grid);
            foreach (var c in columns)
            {
                // Movable is set on each column before it joins the header.
                c.Column.Movable = isMovable;
                header.Add(c.Column);
            }
        }

        /// <summary>
        /// Plain Grid variant: it replaces any existing headers with this one and draws both sets
        /// of grid lines in the theme's GridBorderColor. It also allows single selection only and
        /// turns highlighting off. It leaves the header's Configurable flag and each column's
        /// Movable flag as they are.
        /// </summary>
        public static void PreparePositionDataGrid(Grid grid, IEnumerable<FXGridColumn> columns, Header header, FXBaseForm parentForm)
        {
            grid.Headers.Clear();
            grid.Headers.Add(header);
            grid.Appearance.VerticalLines = true;
            grid.Appearance.VerticalLinesColor = FXStyle.ColorForKey("GridBorderColor");
            grid.Appearance.HorizontalLines = true;
            grid.Appearance.HorizontalLinesColor = FXStyle.ColorForKey("GridBorderColor");
            grid.Selection.MultipleEnabled = false;
            grid.Highlighting.Enabled = false;
            parentForm.UpdateColor(grid);
            foreach (var c in columns)
            {
                header.Add(c.Column);
            }
        }

        /// <summary>
        /// Defaults useSettleSideColoring to false.
        /// </summary>
        public static void PreparePositionCellAppearanceDelegate(FXTGridControl grid, IEnumerable<FXGridColumn> columns)
        {
            PreparePositionCellAppearanceDelegate(grid, columns, false);
        }

        public static void PreparePositionCellAppearanceDelegate(FXTGridControl grid, IEnumerable<FXGridColumn> columns, bool useSettleSideColoring)
        {
            // Each call adds new handlers without removing earlier ones, so calling it twice on
            // one grid runs the colouring twice per cell. The closure keeps the columns sequence
            // and GetPLColumnsID walks it on every paint, so later changes to a list passed here
            // take effect.
            grid.PaintCell += delegate(Object sender, PaintCellEventArgs e)
            {
                PaintCellDelegate(e, useSettleSideColoring, GetPLColumnsID(columns));
            };

            grid.RowAdded += delegate(Object sender, GridRowEventArgs e)
            {
                RowAddedDelegate(e);
            };
        }

        public static void PreparePositionCellAppearanceDelegate(Grid grid, IEnumerable<FXGridColumn> columns, bool useSettleSideColoring)
        {
            grid.PaintCell += delegate(Object sender, PaintCellEventArgs e)
            {
                PaintCellDelegate(e, useSettleSideColoring, GetPLColumnsID(columns));
            };

            grid.RowAdded += delegate(Object sender, GridRowEventArgs e)
            {
                RowAddedDelegate(e);
            };
        }

        private static void RowAddedDelegate(GridRowEventArgs e)
        {
            // Every added row gets a fixed height of 18, whatever its content.
            e.Row.Height = 18;
        }

        /// <summary>
        /// Collects the Dapfor column Ids of the columns flagged IsPL; PaintCellDelegate matches
        /// cells against these Ids. An empty input gives an empty list, so no cell gets
        /// profit-and-loss colouring.
        /// </summary>
        private static List<String> GetPLColumnsID(IEnumerable<FXGridColumn> columns)
        {
            List<String> plColumnIDs = new List<string>();
            foreach (FXGridColumn c in columns)
            {
                if (c.IsPL)
                    plColumnIDs.Add(c.Column.Id);
            }
            return plColumnIDs;
        }

        private static void PaintCellDelegate(PaintCellEventArgs e, bool useSettleSideColoring, List<String> PLColumnIDs)
        {
            // Cells with no column are skipped.
            if (e.Cell.Column != null)
            {
                // A direct cast: a row whose DataObject is some other type throws
                // InvalidCastException, while a row with no data object is skipped by the null
                // check.
                var fxItem = (FXPositionGridData)e.Cell.Row.DataObject;
                if (fxItem != null)
                {
                    Color foreColor = FXStyle.ColorForKey("ForeColor");
                    // POSITION rows count as pending when IsOpenPending accepts their status, and
                    // every other position type is tested with IsClosePending. Pending rows get
                    // the pending back and fore colours in every column. Other rows get a
                    // text-based colour in profit-and-loss columns and an alternating background.
                    if (fxItem.positionType == FXPositionType.POSITION)
                    {
                        if (OrderHelper.IsOpenPending(fxItem.nOrderStatus))
                        {
                            Color backColor = FXStyle.ColorForKey("PendingOrderBackColor");
                            e.Cell.Appearance.BackColor = backColor;
                            foreColor = FXStyle.ColorForKey("PendingOrderForeColor");
                        }
                        else
                        {
                            if (PLColumnIDs.Contains(e.Cell.Column.Id) && e.Cell.Value != null)
                                foreColor = FXStyle.GetPLColor(e.Cell.Value.ToString());
                            // Striping follows the visible index, not the data order: the first
                            // visible row (index 0) gets GridEvenRowColor, the second
                            // GridOddRowColor.
                            if (e.Cell.Row.VisibleIndex % 2 == 0)
                                e.Cell.Appearance.BackColor = FXStyle.ColorForKey("GridEvenRowColor");
                            else
                                e.Cell.Appearance.BackColor = FXStyle.ColorForKey("GridOddRowColor");
                        }
                    }
                    else
                        if (OrderHelper.IsClosePending(fxItem.nOrderStatus))
                        {
                            Color backColor = FXStyle.ColorForKey("PendingOrderBackColor");
                            e.Cell.Appearance.BackColor = backColor;
                            foreColor = FXStyle.ColorForKey("PendingOrderForeColor");
                        }
                        else
                        {
                            if (PLColumnIDs.Contains(e.Cell.Column.Id) && e.Cell.Value != null)
                                foreColor = FXStyle.GetPLColor(e.Cell.Value.ToString());
                            if (e.Cell.Row.VisibleIndex % 2 == 0)
                                e.Cell.Appearance.BackColor = FXStyle.ColorForKey("GridEvenRowColor");
                            else
                                e.Cell.Appearance.BackColor = FXStyle.ColorForKey("GridOddRowColor");
                        }
                    // Written on every path for a data row, falling back to the theme's ForeColor
                    // for non-pending cells outside the profit-and-loss columns or with a null
                    // value.
                    e.Cell.Appearance.ForeColor = foreColor;
                }
            }
        }

        /// <summary>
        /// A maxHeight of -1 means no height limit.
        /// </summary>
        public static void AdjustSize(this Grid grid, bool withCaptions, bool visibleRows)
        {
            AdjustSize(grid, withCaptions, visibleRows, -1);
        }

        public static void AdjustSize(this Grid grid, bool withCaptions, bool visibleRows, int maxHeight)
        {
            // Both queries are lazy, so they are evaluated after the adjustment loops below and
            // see the adjusted sizes.
            var hs = grid.Headers.Cast<Header>();
            var rs = grid.Rows.Cast<Row>();

            //Sets a width of the grid
            foreach (Header header in grid.Headers)
            {
                header.AdjustColumns(withCaptions, visibleRows);
            }
            // The width is that of the widest header, each header's width being the sum of its
            // column widths; with no headers, Max throws InvalidOperationException.
            int width = hs.Max(h => h.Columns.Cast<Column>().Sum(c => c.Width));
            int headerHeight = hs.Sum(h => h.Height);

            //Sets a height of the grid
            foreach (Row row in grid.Rows)
            {
                row.Adjust();
            }
            int rowHeight = rs.Sum(r => r.Height);

            //Sets a width of the hierarchy if it exists
            if (grid.Hierarchy.ButtonBehaviour != ExpansionButtonBehaviour.GroupNodes)
            {
                // Any behaviour other than GroupNodes reserves room for the expansion button.
                width = width + grid.Hierarchy.ButtonWidth;
            }

            // Example: headers 20 high and five rows of 18 need 110; a maxHeight of 80 gives a
            // height of 80, while -1 or 200 gives 110. A maxHeight of 0 is not negative, so it
            // clamps any content height above 0 down to 0.
            if (maxHeight < 0 || maxHeight >= headerHeight + rowHeight)
            {
                grid.Size = new System.Drawing.Size(width, headerHeight + rowHeight);
            }
            else
            {
                grid.Size = new System.Drawing.Size(width, maxHeight);
            }
        }

        /// <summary>
        /// Turns off drag and drop, the in-place edit hot frame, highlighting and selection.
        /// </summary>
        public static void ApplyDefaultSettings(this Grid grid)
        {
            grid.DragAndDrop.Enabled = false;
            grid.EditInPlace.HotFrameEnabled = false;
            grid.Highlighting.Enabled = false;
            grid.Selection.Enabled = false;
        }
    }
}
