/*
 * Extends the Telerik grid with a fixed dark theme, custom row and cell painting, saving and
 * restoring column state, and CSV, HTML and clipboard export. The constructor attaches the
 * formatting and input handlers, and these paint rows and cells from the color properties.
 * UpdateColor fills those properties from the theme and preferences; until it runs they hold
 * default Color values. Columns added through AddColumn get per-column text formatting and raise
 * ColumnVisibilityChanged, and moves in the column list raise ColumnMoved, while
 * GetColumnListState and ApplyColumnListState save and restore column order and visibility. Cells
 * queued by highlight are painted in highlightColor the next time the cell formatter reaches them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using System.Drawing;
using System.ComponentModel;
using Telerik.WinControls.Data;
using Telerik.WinControls;
using Telerik.WinControls.Themes;
using System.Collections;
using System.IO;
using jaldaNia;
using RS = Localization.Localizer;
using Lanvibex.Util;
namespace Lanvibex.MideNia.Base.Control.FXTelerik
{
    public class FXTRadGrid : RadGridView
    {
        /// <summary>
        /// One theme instance is shared by every grid, and only its ThemeName is read, in the
        /// constructor.
        /// </summary>
        private static VisualStudio2012DarkTheme darkTheme = new VisualStudio2012DarkTheme();
        /// <summary>
        /// Fill color for cells queued through highlight; UpdateColor sets it.
        /// </summary>
        public Color highlightColor { get; set; }

        /// <summary>
        /// Applies the theme, attaches the formatting, keyboard, binding and row-resize handlers,
        /// and turns off adding rows, the group panel, row headers and automatic columns, so
        /// columns must be added in code.
        /// </summary>
        public FXTRadGrid()
        {
            ThemeName = darkTheme.ThemeName;
            AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            // Row formatting has two styles. With ShowGridLine, every row is filled with the grid
            // border color and gets a 2-pixel border in the border color, or in selectBorderColor
            // when the row is selected or current. Without it, selected or current rows get
            // selectBackColor and a 2-pixel border, and other rows are striped with the odd and
            // even colors and drawn without a border.
            ViewRowFormatting += (sender, e) =>
            {
                if (ShowGridLine)
                {
                    e.RowElement.DrawFill = true;
                    e.RowElement.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
                    e.RowElement.BackColor = Lanvibex.Themes.FXStyle.ColorForKey("GridBorderColor");
                    e.RowElement.DrawBorder = true;
                    e.RowElement.BorderBoxStyle = BorderBoxStyle.FourBorders;

                    if (e.RowElement.IsSelected || e.RowElement.IsCurrent)
                    {
                        e.RowElement.BorderLeftColor = selectBorderColor;
                        e.RowElement.BorderTopColor = selectBorderColor;
                        e.RowElement.BorderRightColor = selectBorderColor;
                        e.RowElement.BorderBottomColor = selectBorderColor;
                        e.RowElement.BorderWidth = 2;
                    }
                    else
                    {
                        e.RowElement.BorderLeftColor = Lanvibex.Themes.FXStyle.ColorForKey("GridBorderColor");
                        e.RowElement.BorderTopColor = Lanvibex.Themes.FXStyle.ColorForKey("GridBorderColor");
                        e.RowElement.BorderRightColor = Lanvibex.Themes.FXStyle.ColorForKey("GridBorderColor");
                        e.RowElement.BorderBottomColor = Lanvibex.Themes.FXStyle.ColorForKey("GridBorderColor");
                        e.RowElement.BorderWidth = 2;
                    }
                }
                else
                {
                    e.RowElement.DrawFill = true;
                    e.RowElement.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
                    if (e.RowElement.IsSelected || e.RowElement.IsCurrent)
                    {
                        e.RowElement.DrawBorder = true;
                        e.RowElement.BorderLeftColor = selectBorderColor;
                        e.RowElement.BorderTopColor = selectBorderColor;
                        e.RowElement.BorderRightColor = selectBorderColor;
                        e.RowElement.BorderBottomColor = selectBorderColor;
                        e.RowElement.BorderWidth = 2;
                        e.RowElement.BorderBoxStyle = BorderBoxStyle.FourBorders;
                        e.RowElement.BackColor = selectBackColor;

                    }
                    else
                    {
                        e.RowElement.DrawBorder = false;
                        e.RowElement.BackColor = e.RowElement.RowInfo.IsOdd ? oddRowBackColor : evenRowBackColor;
                    }
                }
            };
            // Cell formatting handles three kinds of cell: header cells get the header colors,
            // group content cells get alternating group colors and the bold italic group font, and
            // all other cells get highlight and selection styling. The ShowGridLine and
            // SelectionMode settings decide which of these styles apply.
            ViewCellFormatting += (sender, e) =>
            {
                if (e.CellElement is GridHeaderCellElement)
                {
                    e.CellElement.DrawBorder = true;
                    e.CellElement.DrawFill = true;
                    e.CellElement.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
                    e.CellElement.BackColor = this.columnHeaderBackColor;
                    e.CellElement.ForeColor = this.columnHeaderForeColor;
                    e.CellElement.BorderLeftColor = this.columnHeaderBorderColor;
                    e.CellElement.BorderTopColor = this.columnHeaderBorderColor;
                    // The right border takes the header back color rather than the border color.
                    e.CellElement.BorderRightColor = this.columnHeaderBackColor;
                    e.CellElement.BorderBottomColor = this.columnHeaderBorderColor;
                    e.CellElement.BorderWidth = 1;
                    e.CellElement.BorderBoxStyle = BorderBoxStyle.FourBorders;
                }
                else
                {
                    // The group branch depends on the sender being a group content cell, not on
                    // e.CellElement.
                    GridGroupContentCellElement groupRowCell = sender as GridGroupContentCellElement;
                    if (groupRowCell != null)
                    {
                        groupRowCell.DrawFill = true;
                        groupRowCell.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
                        groupRowCell.Font = groupHeaderRowFont;
                        GridViewGroupRowInfo groupRow = e.Row as GridViewGroupRowInfo;
                        bool oddGroup = false;
                        if (groupRow != null)
                        {
                            // Group levels 0, 2, 4 and so on take the first group color, and
                            // levels 1, 3 and so on take the second. For example, a top-level
                            // group (level 0) gets groupHeaderFirstRowBackColor.
                            oddGroup = (groupRow.GroupLevel % 2 == 0);
                        }
                        if (oddGroup)
                        {
                            groupRowCell.BackColor = groupHeaderFirstRowBackColor;
                        }
                        else
                        {
                            groupRowCell.BackColor = groupHeaderSecoundRowBackColor;
                        }
                    }
                    else
                    {
                        // The key is the (row index, column index) pair, the same pair that
                        // highlight stores.
                        Tuple<int, int> cell = Tuple.Create(e.RowIndex, e.ColumnIndex);
                        // Remove returns true only the first time the cell is formatted after
                        // highlight queued it, so the highlight color is applied once and a later
                        // repaint of the cell shows its normal colors.
                        if (highlights.Remove(cell))
                        {
                            // A zero duration keeps queued highlights from being painted, although
                            // they are still removed from the set.
                            if (duration > TimeSpan.Zero)
                            {
                                e.CellElement.DrawFill = true;
                                e.CellElement.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
                                e.CellElement.BackColor = highlightColor;
                            }
                        }

                        // In cell-select mode without grid lines, the cell keeps the theme's own
                        // styling. This is the only path where a highlight color set above is not
                        // overwritten by the BackColor assignments below.
                        if (this.SelectionMode == GridViewSelectionMode.CellSelect && !ShowGridLine)
                        {

                        }
                        else
                        {

                            // For row select mode or grid line style
                            e.CellElement.DrawFill = true;
                            e.CellElement.GradientStyle = Telerik.WinControls.GradientStyles.Solid;

                            if (ShowGridLine)
                            {
                                // With grid lines, a cell counts as selected when either the cell
                                // or its whole row is selected or current, so every cell of the
                                // selected row is painted.
                                if (e.CellElement.IsSelected || e.CellElement.IsCurrent || e.Row.IsCurrent || e.Row.IsSelected)
                                {
                                    e.CellElement.BackColor = selectBackColor;
                                    e.CellElement.DrawBorder = true;
                                    e.CellElement.BorderBoxStyle = BorderBoxStyle.FourBorders;

                                    // In full-row select, each cell gets all four 2-pixel borders.
                                    // In the other modes only the top and bottom edges are drawn,
                                    // with zero-width sides, so the selected row reads as one
                                    // continuous band.
                                    if (this.SelectionMode == GridViewSelectionMode.FullRowSelect)
                                    {
                                        e.CellElement.BorderLeftColor = selectBorderColor;
                                        e.CellElement.BorderTopColor = selectBorderColor;
                                        e.CellElement.BorderRightColor = selectBorderColor;
                                        e.CellElement.BorderBottomColor = selectBorderColor;
                                        e.CellElement.BorderWidth = 2;
                                    }
                                    else
                                    {
                                        e.CellElement.BorderLeftColor = Lanvibex.Themes.FXStyle.ColorForKey("GridBorderColor");
                                        e.CellElement.BorderRightColor = Lanvibex.Themes.FXStyle.ColorForKey("GridBorderColor");
                                        e.CellElement.BorderTopColor = selectBorderColor;
                                        e.CellElement.BorderBottomColor = selectBorderColor;
                                        e.CellElement.BorderLeftWidth = 0;
                                        e.CellElement.BorderRightWidth = 0;
                                        e.CellElement.BorderTopWidth = 2;
                                        e.CellElement.BorderBottomWidth = 2;

                                    }
                                }
                                else
                                {
                                    // An unselected cell gets the striped row color and only a
                                    // 1-pixel bottom line, which forms the horizontal grid lines
                                    // between rows.
                                    e.CellElement.BackColor = e.CellElement.IsOddRow ? oddRowBackColor : evenRowBackColor;

                                    e.CellElement.DrawBorder = true;
                                    e.CellElement.BorderLeftColor = Lanvibex.Themes.FXStyle.ColorForKey("GridBorderColor");
                                    e.CellElement.BorderRightColor = Lanvibex.Themes.FXStyle.ColorForKey("GridBorderColor");
                                    e.CellElement.BorderTopColor = Lanvibex.Themes.FXStyle.ColorForKey("GridBorderColor");
                                    e.CellElement.BorderBottomColor = Lanvibex.Themes.FXStyle.ColorForKey("GridBorderColor");
                                    e.CellElement.BorderLeftWidth = 0;
                                    e.CellElement.BorderRightWidth = 0;
                                    e.CellElement.BorderTopWidth = 0;
                                    e.CellElement.BorderBottomWidth = 1;
                                    e.CellElement.BorderBoxStyle = BorderBoxStyle.FourBorders;
                                }
                            }
                            else
                            {
                                // Without grid lines, only the cell's own selected or current
                                // state counts, not its row's state.
                                if (e.CellElement.IsSelected || e.CellElement.IsCurrent)
                                {
                                    e.CellElement.BackColor = selectBackColor;
                                    e.CellElement.DrawBorder = true;
                                    e.CellElement.BorderBoxStyle = BorderBoxStyle.FourBorders;

                                    e.CellElement.BorderLeftColor = selectBorderColor;
                                    e.CellElement.BorderTopColor = selectBorderColor;
                                    e.CellElement.BorderRightColor = selectBorderColor;
                                    e.CellElement.BorderBottomColor = selectBorderColor;
                                    e.CellElement.BorderWidth = 2;
                                }
                                else
                                {
                                    e.CellElement.BackColor = e.CellElement.IsOddRow ? oddRowBackColor : evenRowBackColor;
                                    e.CellElement.DrawBorder = false;
                                }
                            }
                        }
                    }
                }
            };
            // Monitor Column list changes
            (this.Columns as ObservableCollection<GridViewDataColumn>).CollectionChanged += Columns_CollectionChanged;
            // Disable grid menu
            ContextMenuOpening += FXTRadGrid_ContextMenuOpening;
            // Disable add new row, most cases it is not applicable
            AllowAddNewRow = false;
            // Disable grouping panel
            ShowGroupPanel = false;
            AllowDragToGroup = false;
            AutoExpandGroups = true;
            // Multi-select 
            MultiSelect = true;
            // Header cell in front of each row
            ShowRowHeaderColumn = false;
            // add columns by code, not binding
            this.MasterTemplate.AutoGenerateColumns = false;

            // Runs in the constructor, so group indent columns take no width from the start.
            HideGroupIndentColumn();
            // Ctrl+C copying starts out enabled; setting this field to false turns it off.
            EnableGridSelectedRowCopy = true;
            DataBindingComplete += FXTRadGrid_DataBindingComplete;
            KeyDown += GridSelectedRowCopy;
            this.RowHeightChanging+= FXTRadGrid_RowHeightChanging;

        }

        /// <summary>
        /// Cancelling every height change keeps rows at the fixed TableElement.RowHeight that
        /// UpdateColor sets, which stops users from resizing rows.
        /// </summary>
        private void FXTRadGrid_RowHeightChanging(object sender, RowHeightChangingEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Runs after each data binding. Clearing the current row means no row is painted as
        /// current until the user picks one.
        /// </summary>
        private void FXTRadGrid_DataBindingComplete(object sender, GridViewBindingCompleteEventArgs e)
        {
            // Clear current row
            this.CurrentRow = null;
        }


        /// <summary>
        /// Handles Ctrl+C by copying the selected rows as tab-separated quoted values with no
        /// header line, a layout that pastes into spreadsheet cells.
        /// </summary>
        private void GridSelectedRowCopy(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (!EnableGridSelectedRowCopy)
            {
                return;
            }
            if (e.Control && e.KeyCode == Keys.C)
            {
                // Copy to clipboard
                string text = ToCSV(true);
                // Clipboard.SetText rejects an empty string, so nothing is copied when no rows are
                // selected.
                if (!string.IsNullOrEmpty(text))
                {
                    System.Windows.Forms.Clipboard.SetText(text);
                }
            }

        }
        /// <summary>
        /// Adds a grouping on the named field in ascending order. The group descriptors already
        /// present stay in place, so repeated calls add nested levels.
        /// </summary>
        internal void AddGroup(string name)
        {
            GroupDescriptor groupDescriptor = new GroupDescriptor();
            groupDescriptor.GroupNames.Add(name, System.ComponentModel.ListSortDirection.Ascending);
            this.GroupDescriptors.Add(groupDescriptor);
        }
        /// <summary>
        /// Replaces the cell element provider so that indent columns are measured at zero width,
        /// then refreshes the view so the new sizes take effect.
        /// </summary>
        internal void HideGroupIndentColumn()
        {
            this.TableElement.CellElementProvider =
            new MyCellElementProvider(this.TableElement);
            this.TableElement.UpdateView();
        }
        private class MyCellElementProvider : CellElementProvider
        {
            public MyCellElementProvider(GridTableElement tableElement)
                : base(tableElement)
            {
            }

            /// <summary>
            /// Returns an empty size for indent columns and defers to the base provider for every
            /// other column.
            /// </summary>
            public override SizeF GetElementSize(GridViewColumn item)
            {
                if (item is GridViewIndentColumn)
                {
                    return SizeF.Empty;
                }
                return base.GetElementSize(item);
            }

        }

        /// <summary>
        /// Cancelling here suppresses the built-in context menu for all grid elements.
        /// </summary>
        private void FXTRadGrid_ContextMenuOpening(object sender, ContextMenuOpeningEventArgs e)
        {
            e.Cancel = true;
        }
        /// <summary>
        /// Adds the wrapped column and, when needed, adds CellFormatting handlers for it. Each
        /// handler runs for every cell and acts only when the cell's column name matches, so adding
        /// the same column twice attaches its handlers twice.
        /// </summary>
        internal void AddColumn(OblaNor.TelerikGrid.FXGridColumn c)
        {
            Columns.Add(c.Column);
            // When the formatter needs data, its output replaces the cell text, computed from the
            // cell value and the row's bound data item.
            if (c.Format != null && c.Format.NeedData)
            {
                CellFormatting += (sender, e) =>
                {
                    if (c.Column.Name.Equals(e.Column.Name))
                    {
                        string x = c.Format.Format(e.CellElement.Value, e.CellElement.RowInfo.DataBoundItem);
                        e.CellElement.Text = x;
                    }
                };
            }
            // A column-specific formatting callback is forwarded only the events for cells in its
            // own column.
            if (c.CellFormatting != null)
            {
                CellFormatting += (sender, e) =>
                {
                    if (c.Column.Name.Equals(e.Column.Name))
                    {
                        c.CellFormatting(sender, e);
                    }
                };

            }

            // Only columns added through this method report visibility changes through
            // ColumnVisibilityChanged.
            c.Column.PropertyChanged += Column_PropertyChanged;
        }

        /// <summary>
        /// Only Move actions are forwarded; adds, removes and resets are ignored.
        /// </summary>
        void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ColumnMoved != null && e.Action == NotifyCollectionChangedAction.Move)
            {
                ColumnMoved(sender, e);
            }
        }
        /// <summary>
        /// Filters property changes down to IsVisible and raises ColumnVisibilityChanged with the
        /// column as sender.
        /// </summary>
        void Column_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible")
            {
                if (ColumnVisibilityChanged != null)
                    ColumnVisibilityChanged(sender, e);
            }
        }

        public event EventHandler<PropertyChangedEventArgs> ColumnVisibilityChanged;
        public event EventHandler<NotifyCollectionChangedEventArgs> ColumnMoved;
        /// <summary>
        /// Each entry is split on "%:%" into name, visibility and target index, and entries are
        /// applied in ascending index order so earlier placements are not shifted by later ones.
        /// For example, "Price%:%True%:%2" and "Name%:%False%:%0" hide Name and move it to position
        /// 0 first, then show Price and move it to position 2.
        /// </summary>
        public void ApplyColumnListState(List<string> columnListState)
        {
            // Column order seems to be independant of index, the only way to
            // set order is to call moveColumn with the index of the data column containing the
            // col to be moved, and the index of the current position of the column, this means we have to
            // adjust one of the indexes as the move is processed in a non-atomic fashion. We can also check that we are turning
            // adjacent columns but there's no point at present.
            // This code relies on the column names saved in the data list being the same as
            // those in the orid column list.
            IEnumerable<string[]> llData = columnListState.Select(s => s.Split(new string[] { "%:%" }, StringSplitOptions.None)).OrderBy((sa) => { int n; return int.TryParse(sa[2], out n) ? n : -1; });
            foreach (string[] sa in llData.ToList())
            {
                // Names that do not match any current column are skipped.
                var col = this.Columns[sa[0]];
                if (col != null)
                {
                    col.IsVisible = bool.Parse(sa[1]);
                    int newIndex = int.Parse(sa[2]);
                    // A column is moved only when both its current index and the saved index are
                    // non-negative; its visibility is applied either way.
                    if (col.Index >= 0 && newIndex >= 0)
                        this.Columns.Move(col.Index, newIndex);
                }

            }
        }
        /// <summary>
        /// Returns one state string per column, in the current column order, built by
        /// FXGridColumn.GetColumnStateString. The result is meant to be passed back to
        /// ApplyColumnListState.
        /// </summary>
        public List<string> GetColumnListState()
        {
            List<string> rGridColList = new List<string>(Columns.Count);

            foreach (GridViewDataColumn col in Columns)
            {
                rGridColList.Add(OblaNor.TelerikGrid.FXGridColumn.GetColumnStateString(col));
            }
            return rGridColList;
        }

        /// <summary>
        /// Replaces any existing sorting with at most one ascending or descending sort on the given
        /// field. A null field leaves the grid unsorted.
        /// </summary>
        public void ApplySorting(string SortedColID,
    ListSortDirection SortedDirection)
        {
            this.SortDescriptors.Clear();
            if (SortedColID != null)
            {
                SortDescriptor sorter = new SortDescriptor();
                sorter.PropertyName = SortedColID;
                sorter.Direction = SortedDirection;
                this.SortDescriptors.Add(sorter);
            }
        }

        public Color selectBackColor { get; set; }
        public Color selectBorderColor { get; set; }
        public Color columnHeaderBackColor { get; set; }
        public Color columnHeaderForeColor { get; set; }
        public Color columnHeaderBorderColor { get; set; }
        public Color oddRowBackColor { get; set; }
        public Color evenRowBackColor { get; set; }
        public Color groupHeaderFirstRowBackColor { get; set; }
        public Color groupHeaderSecoundRowBackColor { get; set; }
        public Font groupHeaderRowFont { get; set; }

        /// <summary>
        /// Read on every row and cell formatting pass, so changing it takes effect at the next
        /// repaint.
        /// </summary>
        public bool ShowGridLine;
        public bool EnableGridSelectedRowCopy;
        /// <summary>
        /// Loads the font and all the paint colors from the preferences and theme keys, fixes the
        /// row height at 25, and sets a cell spacing of 1. Any exception is caught and discarded,
        /// so properties assigned before the failure keep their new values and the rest keep their
        /// old ones.
        /// </summary>
        public void UpdateColor()
        {
            try
            {
                Font = Lanvibex.Preference.FEPreferenceManager.MainPreference().DefaultFont;
                this.highlightColor = Color.FromArgb(102, 153, 71);
                selectBackColor = Color.FromArgb(128, 51, 85, 119);
                selectBorderColor = Color.FromArgb(51, 153, 255);
                columnHeaderBackColor = Lanvibex.Themes.FXStyle.ColorForKey("GridHeaderGradientStartColor");
                columnHeaderForeColor = Lanvibex.Themes.FXStyle.ColorForKey("GridHeaderTextColor");
                columnHeaderBorderColor = Lanvibex.Themes.FXStyle.ColorForKey("GridHeaderBorderColor");
                oddRowBackColor = Lanvibex.Themes.FXStyle.ColorForKey("GridOddRowColor");
                evenRowBackColor = Lanvibex.Themes.FXStyle.ColorForKey("GridEvenRowColor");
                // The control background uses the odd row color, so the area below the last row
                // matches the striped rows.
                BackColor = oddRowBackColor;
                groupHeaderFirstRowBackColor = Lanvibex.Themes.FXStyle.ColorForKey("GridFirstGroupBackColor");
                groupHeaderSecoundRowBackColor = Lanvibex.Themes.FXStyle.ColorForKey("GridSecondGroupBackColor");
                // The group header font is the preferred default font in bold italic.
                groupHeaderRowFont = new Font(Lanvibex.Preference.FEPreferenceManager.MainPreference().DefaultFont, FontStyle.Bold | FontStyle.Italic);
                TableElement.RowHeight = 25;
                TableElement.DrawFill = true;
                TableElement.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
                TableElement.CellSpacing = 1;
            }
            catch (Exception ex)
            {

            }
        }

        // format to HTML
        public string ToHTML()
        {
            return ToHTML("100%");
        }
        /// <summary>
        /// Builds an HTML table of the visible columns. Top-level group rows become a single
        /// spanning header cell followed by their child rows; other rows are written directly.
        /// </summary>
        public string ToHTML(string sTableWidth)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<table border=1 width=" + sTableWidth + ">");
            // Counts visible columns and serves as the colspan for group header cells. It stays 0
            // when column headers are hidden.
            int digitColumnCount = 0;
            if (this.ShowColumnHeaders)
            {
                //build heading   
                html.Append("<tr>");
                foreach (GridViewDataColumn column in this.Columns)
                {
                    if (!column.IsVisible)
                        continue;
                    html.Append("<th align=").Append(HTMLCellAlign(column.HeaderTextAlignment)).Append(">");
                    html.Append(column.HeaderText);
                    html.Append("</th>");
                    digitColumnCount++;
                }
                html.Append("</tr>");
            }

            //build rows
            for (int i = 0; i < this.ChildRows.Count; i++)
            {
                GridViewGroupRowInfo groupRow = this.ChildRows[i] as GridViewGroupRowInfo;
                if (groupRow != null)
                {
                    html.Append("<tr><td colspan=");
                    html.Append(digitColumnCount);
                    html.Append(">");
                    html.Append(groupRow.HeaderText);
                    html.Append("</td></tr>");


                    for (int j = 0; j < this.ChildRows[i].ChildRows.Count; j++)
                    {
                        AppendRowHTML(ref html, this.ChildRows[i].ChildRows[j]);
                    }
                }
                else
                {
                    AppendRowHTML(ref html, this.ChildRows[i]);
                }
            }

            html.Append("</table>");
            return html.ToString();
        }
        private void AppendRowHTML(ref StringBuilder sb, GridViewRowInfo row)
        {
            sb.Append("<tr>");
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (row.Cells[i].ColumnInfo.IsVisible)
                {
                    sb.Append("<td align=");
                    sb.Append(HTMLCellAlign(row.Cells[i].ColumnInfo.TextAlignment));
                    sb.Append(">");
                    if (row.Cells[i].Value != null)
                    {
                        sb.Append(row.Cells[i].Value.ToString());
                    }
                    sb.Append("</td>");
                }
            }
            sb.Append("</tr>");
        }
        /// <summary>
        /// Maps a content alignment to an HTML align value. For example, MiddleRight gives "right",
        /// TopCenter gives "center", and every left or other alignment gives "left".
        /// </summary>
        private string HTMLCellAlign(ContentAlignment ca)
        {
            string text = "left";
            if (ca == ContentAlignment.BottomRight || ca == ContentAlignment.MiddleRight || ca == ContentAlignment.TopRight)
            {
                text = "right";
            }
            else if (ca == ContentAlignment.BottomCenter || ca == ContentAlignment.MiddleCenter || ca == ContentAlignment.TopCenter)
            {
                text = "center";
            }
            return text;
        }

        // format to CSV
        private string ToCSV(bool bSelectedRowCopy)
        {
            string COLUMN_SEPERATOR;
            if (bSelectedRowCopy)
            {
                COLUMN_SEPERATOR = "\t";
            }
            else
            {
                COLUMN_SEPERATOR = ",";
            }
            string rowSeperator = Environment.NewLine;

            StringBuilder sb = new StringBuilder();

            if (bSelectedRowCopy)
            {
                for (int i = 0; i < this.SelectedRows.Count; i++)
                {
                    AppendRowCSV(ref sb, this.SelectedRows[i], COLUMN_SEPERATOR, rowSeperator);
                }
            }
            else
            {

                //build heading   
                if (this.ShowColumnHeaders)
                {
                    // Each header is quoted and followed by a separator, and the line below trims
                    // the final separator. For example, headers A and B give "A","B", before the
                    // trim and "A","B" after it.
                    string sColumnString = this.Columns.Where(c => c.IsVisible == true).Select(c => c.HeaderText).Aggregate(new StringBuilder(), (b, s) => b.AppendFormat("\"{0}\"{1}", s, COLUMN_SEPERATOR)).ToString();
                    sColumnString = sColumnString.Remove(sColumnString.Length - COLUMN_SEPERATOR.Length);

                    sb.Append(sColumnString);
                    sb.Append(rowSeperator);
                }

                //build rows
                for (int i = 0; i < this.ChildRows.Count; i++)
                {
                    GridViewGroupRowInfo groupRow = this.ChildRows[i] as GridViewGroupRowInfo;
                    if (groupRow != null)
                    {
                        sb.Append("\"");
                        sb.Append(groupRow.HeaderText);
                        sb.Append("\"");
                        sb.Append(rowSeperator);

                        for (int j = 0; j < this.ChildRows[i].ChildRows.Count; j++)
                        {
                            AppendRowCSV(ref sb, this.ChildRows[i].ChildRows[j], COLUMN_SEPERATOR, rowSeperator);
                        }
                    }
                    else
                    {
                        AppendRowCSV(ref sb, this.ChildRows[i], COLUMN_SEPERATOR, rowSeperator);
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Writes one line of quoted cell values for the visible columns, placing the separator
        /// between values only. A null value becomes an empty pair of quotes, and the value He said
        /// "hi" becomes "He said ""hi""".
        /// </summary>
        private void AppendRowCSV(ref StringBuilder sb, GridViewRowInfo row, string columnSeperator, string rowSeperator)
        {
            bool bFirstColumn = true;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (row.Cells[i].ColumnInfo.IsVisible)
                {
                    if (!bFirstColumn)
                        sb.Append(columnSeperator);
                    else
                        bFirstColumn = false;

                    sb.Append("\"");
                    if (row.Cells[i].Value != null)
                    {
                        // Values are wrapped in quotes and embedded quotes are doubled.
                        sb.Append(row.Cells[i].Value.ToString().Replace("\"", "\"\""));
                    }
                    sb.Append("\"");


                }
            }

            sb.Append(rowSeperator);
        }
        /// <summary>
        /// Asks for a file name and writes the full grid as comma-separated UTF-8 text. A cancelled
        /// dialog writes nothing, and any failure is logged as a warning and shown to the user.
        /// </summary>
        internal void ExportToCSV()
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "CSV|*.csv";
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    File.WriteAllText(dlg.FileName, ToCSV(false), Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(EventLogLevel.Warn, "Failed to export table csv data", ex);
                MessageBoxHelper.ShowError(RS.T("Failed to export CSV file"),this);
            }
        }

        /// <summary>
        /// Returns the data cell under a point in the grid's own coordinates, or null for headers,
        /// empty space and other elements.
        /// </summary>
        internal GridDataCellElement GetCellAtMouseLocation(System.Drawing.Point location)
        {
            RadElement re = this.ElementTree.GetElementAtPoint(location);
            if (re is GridDataCellElement)
                return (GridDataCellElement)re;
            else
                return null;
        }
        /// <summary>
        /// Resolves a point to a row from a data cell, a row element, or a button inside a command
        /// cell. Any other element gives null.
        /// </summary>
        internal GridViewRowInfo GetRowAtMouseLocation(System.Drawing.Point location)
        {
            RadElement re = this.ElementTree.GetElementAtPoint(location);
            if (re is GridDataCellElement)
                return ((GridDataCellElement)re).RowInfo;
            if (re is GridRowElement)
                return ((GridRowElement)re).RowInfo;
            if (re is RadButtonElement)
            {
                if (re.Parent is GridCommandCellElement)
                    return ((GridCommandCellElement)re.Parent).RowInfo;
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Must be non-negative, and a negative value throws. The cell formatter reads it only to
        /// check whether it is above zero, which is what allows highlights to be painted.
        /// </summary>
        public TimeSpan duration
        {
            get { return _duration; }
            set
            {
                if (value < TimeSpan.Zero)
                {
                    throw new ArgumentOutOfRangeException("duration must be non-negative");
                }
                _duration= value;
            }
        }

        private TimeSpan _duration = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Queued (row index, column index) pairs. Adding a pair twice before it is painted stores
        /// it once.
        /// </summary>
        private HashSet<Tuple<int, int>> highlights = new HashSet<Tuple<int, int>>();
        /// <summary>
        /// Queues a cell for one highlighted paint. Nothing here forces a repaint, so the color
        /// appears only when the grid next formats that cell.
        /// </summary>
        public void highlight(int row, int col)
        {
            highlights.Add(Tuple.Create(row, col));
        }

        /// <summary>
        /// Looks up the column position by name in the current column order. An unknown name queues
        /// nothing.
        /// </summary>
        public void highlight(int row, string col)
        {
            var colNames = this.Columns.Select(x => x.Name).ToList();
            int i = colNames.IndexOf(col);
            if (i != -1)
            {
                highlights.Add(Tuple.Create(row, i));
            }
        }
        private List<INotifyPropertyChanged> eventBinded = new List<INotifyPropertyChanged>();

        /// <summary>
        /// Sets up the designer table view and disables adding rows on the master template, inside
        /// begin and end initialization with layout suspended.
        /// </summary>
        private void InitializeComponent() {
            TableViewDefinition tableViewDefinition1 = new TableViewDefinition();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MasterTemplate)).BeginInit();
            this.SuspendLayout();
            // 
            // MasterTemplate
            // 
            this.MasterTemplate.AllowAddNewRow = false;
            this.MasterTemplate.ViewDefinition = tableViewDefinition1;
            // 
            // FXTRadGrid
            // 
            ((System.ComponentModel.ISupportInitialize)(this.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
