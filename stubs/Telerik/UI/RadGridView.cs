// Stand-in for Telerik UI for WinForms (Telerik.WinControls.UI.RadGridView). Own code written from the
// project's callers: a Windows Forms DataGridView in virtual mode shows the rows of the bound list, sorted by
// SortDescriptors and grouped by GroupDescriptors; every cell and row is painted from an element that the
// grid's formatting events can restyle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Data;

namespace Telerik.WinControls.UI
{
    public class RadGridView : RadControl
    {
        private readonly DataGridView view;
        private readonly GridViewIndentColumn indentColumn = new GridViewIndentColumn();
        private readonly DataGridViewColumn indentViewColumn;
        private readonly Dictionary<int, GridRowElement> rowElements = new Dictionary<int, GridRowElement>();
        private readonly Dictionary<int, Tuple<GridCellElement, int, Color>> groupTitles = new Dictionary<int, Tuple<GridCellElement, int, Color>>();
        private readonly List<GridViewRowInfo> dataRows = new List<GridViewRowInfo>();
        private List<GridViewRowInfo> childRows = new List<GridViewRowInfo>();
        private List<GridViewRowInfo> displayRows = new List<GridViewRowInfo>();
        private object dataSource;
        private IBindingList boundList;
        private int initDepth;
        private bool syncing, reorderPending;
        private GridViewAutoSizeColumnsMode autoSizeColumnsMode;
        private GridViewSelectionMode selectionMode;

        public RadGridView()
        {
            MasterTemplate = new GridViewTemplate(this);
            Columns = new GridViewColumnCollection(this);
            TableElement = new GridTableElement(this);
            // The view is always read-only and has no new or delete rows, so cells are never
            // edited in this stub, unlike Telerik's RadGridView, which lets users edit cells
            // unless ReadOnly is set.
            view = new DataGridView
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToOrderColumns = true,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                BorderStyle = BorderStyle.None,
                EnableHeadersVisualStyles = false,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
            };
            view.RowTemplate.Height = TableElement.RowHeight;
            TableElement.Owner = view;
            indentViewColumn = new DataGridViewTextBoxColumn { Tag = indentColumn, Visible = false, Frozen = false, SortMode = DataGridViewColumnSortMode.NotSortable, ReadOnly = true };
            view.Columns.Add(indentViewColumn);

            Columns.CollectionChanged += (s, e) => SyncColumns();
            SortDescriptors.CollectionChanged += (s, e) =>
            {
                Rebuild();
                SortChanged?.Invoke(this, new GridViewCollectionChangedEventArgs(e.Action));
            };
            GroupDescriptors.CollectionChanged += (s, e) => Rebuild();

            view.CellValueNeeded += (s, e) => e.Value = CellText(e.RowIndex, e.ColumnIndex);
            view.RowPrePaint += View_RowPrePaint;
            view.CellPainting += View_CellPainting;
            view.RowPostPaint += View_RowPostPaint;
            view.ColumnHeaderMouseClick += View_ColumnHeaderMouseClick;
            view.CellClick += View_CellClick;
            view.ColumnDisplayIndexChanged += (s, e) => OnUserReorder();
            view.ColumnWidthChanged += View_ColumnWidthChanged;
            view.RowHeightChanged += View_RowHeightChanged;
            view.MouseUp += View_MouseUp;
            view.KeyDown += (s, e) => OnKeyDown(e);
            view.KeyUp += (s, e) => OnKeyUp(e);
            view.KeyPress += (s, e) => OnKeyPress(e);
            view.MouseDown += (s, e) => OnMouseDown(e);
            view.MouseClick += (s, e) => OnMouseClick(e);
            view.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
            view.MouseMove += (s, e) => OnMouseMove(e);
            Controls.Add(view);
        }

        public event RowFormattingEventHandler ViewRowFormatting;
        public event CellFormattingEventHandler ViewCellFormatting;
        public event CellFormattingEventHandler CellFormatting;
        public event EventHandler<ContextMenuOpeningEventArgs> ContextMenuOpening;
        public event EventHandler<GridViewBindingCompleteEventArgs> DataBindingComplete;
        public event EventHandler<RowHeightChangingEventArgs> RowHeightChanging;
        public event EventHandler<GridViewCollectionChangedEventArgs> SortChanged;
        /// <summary>A click on the button of a command column's cell in a data row.</summary>
        public event GridViewCellEventHandler CommandCellClick;

        public GridViewTemplate MasterTemplate { get; }

        public GridViewColumnCollection Columns { get; }

        public GridTableElement TableElement { get; }

        public SortDescriptorCollection SortDescriptors { get; } = new SortDescriptorCollection();

        public GroupDescriptorCollection GroupDescriptors { get; } = new GroupDescriptorCollection();

        /// <summary>The top-level rows as shown: group rows when grouped, else data rows in sort order.</summary>
        public ReadOnlyCollection<GridViewRowInfo> ChildRows => childRows.AsReadOnly();

        public ReadOnlyCollection<GridViewRowInfo> SelectedRows =>
            displayRows.Where(r => r.DataBoundItem != null && IsRowSelected(r)).ToList().AsReadOnly();

        /// <summary>
        /// The flag is only stored and no new row is ever shown in this stub, unlike Telerik's
        /// RadGridView, which shows a row for adding items when AllowAddNewRow is true.
        /// </summary>
        public bool AllowAddNewRow { get => MasterTemplate.AllowAddNewRow; set => MasterTemplate.AllowAddNewRow = value; }

        /// <summary>The stand-in has no group panel or group dragging; the flags are kept.</summary>
        public bool ShowGroupPanel { get; set; } = true;

        public bool AllowDragToGroup { get; set; } = true;

        /// <summary>Whether new group rows start expanded; a click on a group row toggles it.</summary>
        public bool AutoExpandGroups { get; set; }

        public bool MultiSelect { get => view.MultiSelect; set => view.MultiSelect = value; }

        public bool ShowRowHeaderColumn { get => view.RowHeadersVisible; set => view.RowHeadersVisible = value; }

        public bool ShowColumnHeaders { get => view.ColumnHeadersVisible; set => view.ColumnHeadersVisible = value; }

        public GridViewSelectionMode SelectionMode
        {
            get => selectionMode;
            set
            {
                selectionMode = value;
                view.SelectionMode = value == GridViewSelectionMode.CellSelect ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
            }
        }

        public GridViewAutoSizeColumnsMode AutoSizeColumnsMode
        {
            get => autoSizeColumnsMode;
            set { autoSizeColumnsMode = value; SyncColumns(); }
        }

        public GridViewRowInfo CurrentRow
        {
            get
            {
                int r = view.CurrentCellAddress.Y;
                return r >= 0 && r < displayRows.Count ? displayRows[r] : null;
            }
            set
            {
                int r = value == null ? -1 : displayRows.IndexOf(value);
                DataGridViewColumn first = view.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).FirstOrDefault();
                view.CurrentCell = r < 0 || first == null ? null : view[first.Index, r];
            }
        }

        /// <summary>A list (or list source) of items; an IBindingList is followed as it changes.</summary>
        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                BindData();
            }
        }

        public override void BeginInit() => initDepth++;

        public override void EndInit()
        {
            if (initDepth > 0 && --initDepth == 0)
                UpdateView();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            view.BackgroundColor = BackColor;
            view.DefaultCellStyle.BackColor = BackColor;
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            view.DefaultCellStyle.ForeColor = ForeColor;
        }

        internal void UpdateView()
        {
            if (initDepth > 0)
                return;
            view.RowTemplate.Height = TableElement.RowHeight;
            SyncColumns();
            Rebuild();
        }

        internal bool IsRowSelected(GridViewRowInfo row)
        {
            int i = row.DisplayIndex;
            if (i < 0 || i >= view.RowCount || displayRows[i] != row)
                return false;
            if ((view.Rows.GetRowState(i) & DataGridViewElementStates.Selected) != 0)
                return true;
            foreach (DataGridViewCell c in view.SelectedCells)
                if (c.RowIndex == i)
                    return true;
            return false;
        }

        /// <summary>The value of a column in a data row: the bound item's member named by the column.</summary>
        internal object GetValue(GridViewRowInfo row, GridViewColumn column)
        {
            if (row.DataBoundItem == null || !(column is GridViewDataColumn c))
                return null;
            return Member(row.DataBoundItem, c.FieldName ?? c.Name);
        }

        private object ValueByName(GridViewRowInfo row, string name)
        {
            GridViewDataColumn c = Columns[name];
            return c != null ? GetValue(row, c) : Member(row.DataBoundItem, name);
        }

        internal static object Member(object item, string name)
        {
            if (item == null || string.IsNullOrEmpty(name))
                return null;
            PropertyDescriptor p = TypeDescriptor.GetProperties(item).Find(name, false);
            if (p != null)
                return p.GetValue(item);
            return item.GetType().GetField(name)?.GetValue(item);
        }

        private void BindData()
        {
            if (boundList != null)
                boundList.ListChanged -= BoundList_ListChanged;
            object source = dataSource is IListSource ls ? ls.GetList() : dataSource;
            boundList = source as IBindingList;
            if (boundList != null)
                boundList.ListChanged += BoundList_ListChanged;
            foreach (GridViewRowInfo r in dataRows)
                if (r.DataBoundItem is INotifyPropertyChanged n)
                    n.PropertyChanged -= Item_PropertyChanged;
            dataRows.Clear();
            if (source is IEnumerable items && !(source is string))
            {
                foreach (object item in items)
                {
                    dataRows.Add(new GridViewRowInfo(this, item, dataRows.Count));
                    if (item is INotifyPropertyChanged n)
                        n.PropertyChanged += Item_PropertyChanged;
                }
            }
            if (MasterTemplate.AutoGenerateColumns && Columns.Count == 0 && dataRows.Count > 0)
            {
                foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(dataRows[0].DataBoundItem))
                    Columns.Add(new GridViewDataColumn(p.Name));
            }
            Rebuild();
            DataBindingComplete?.Invoke(this, new GridViewBindingCompleteEventArgs());
        }

        private void BoundList_ListChanged(object sender, ListChangedEventArgs e) => OnUiThread(BindData);

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e) => OnUiThread(view.Invalidate);

        private void OnUiThread(Action action)
        {
            if (view.IsHandleCreated && view.InvokeRequired)
                view.BeginInvoke(action);
            else
                action();
        }

        /// <summary>Sorts and groups the data rows, then lays out the shown rows.</summary>
        private void Rebuild()
        {
            if (initDepth > 0)
                return;
            IEnumerable<GridViewRowInfo> rows = dataRows;
            IOrderedEnumerable<GridViewRowInfo> sorted = null;
            foreach (SortDescriptor d in SortDescriptors)
            {
                string name = d.PropertyName;
                Func<GridViewRowInfo, object> key = r => ValueByName(r, name);
                bool desc = d.Direction == ListSortDirection.Descending;
                sorted = sorted == null
                    ? (desc ? rows.OrderByDescending(key, ValueComparer.Instance) : rows.OrderBy(key, ValueComparer.Instance))
                    : (desc ? sorted.ThenByDescending(key, ValueComparer.Instance) : sorted.ThenBy(key, ValueComparer.Instance));
            }
            List<GridViewRowInfo> list = (sorted ?? rows).ToList();
            childRows = GroupDescriptors.Count > 0 ? Group(list, 0) : list;
            Relayout();
        }

        private List<GridViewRowInfo> Group(List<GridViewRowInfo> rows, int level)
        {
            if (level >= GroupDescriptors.Count || GroupDescriptors[level].GroupNames.Count == 0)
                return rows;
            SortDescriptor by = GroupDescriptors[level].GroupNames[0];
            string title = Columns[by.PropertyName]?.HeaderText ?? by.PropertyName;
            var groups = rows.GroupBy(r => ValueByName(r, by.PropertyName));
            groups = by.Direction == ListSortDirection.Descending
                ? groups.OrderByDescending(g => g.Key, ValueComparer.Instance)
                : groups.OrderBy(g => g.Key, ValueComparer.Instance);
            return groups.Select(g => (GridViewRowInfo)new GridViewGroupRowInfo(this, level, title + ": " + g.Key, g.Key, Group(g.ToList(), level + 1))
            { IsExpanded = AutoExpandGroups }).ToList();
        }

        private void Relayout()
        {
            var selected = new HashSet<GridViewRowInfo>(displayRows.Where(IsRowSelected));
            GridViewRowInfo current = CurrentRow;
            displayRows = new List<GridViewRowInfo>();
            foreach (GridViewRowInfo r in childRows)
                Flatten(r);
            for (int i = 0; i < displayRows.Count; i++)
                displayRows[i].DisplayIndex = i;
            syncing = true;
            try
            {
                view.RowCount = 0;
                view.RowCount = displayRows.Count;
                view.ClearSelection();
                if (view.SelectionMode == DataGridViewSelectionMode.FullRowSelect)
                    foreach (GridViewRowInfo r in selected.Where(r => r.DisplayIndex < displayRows.Count && displayRows[r.DisplayIndex] == r))
                        view.Rows[r.DisplayIndex].Selected = true;
                if (current != null && displayRows.Contains(current))
                    CurrentRow = current;
                else
                    view.CurrentCell = null;
            }
            finally
            {
                syncing = false;
            }
            view.Invalidate();
        }

        private void Flatten(GridViewRowInfo row)
        {
            displayRows.Add(row);
            if (row is GridViewGroupRowInfo g && g.IsExpanded)
                foreach (GridViewRowInfo r in g.ChildRows)
                    Flatten(r);
        }

        /// <summary>Makes the view's columns match Columns: order, header, width and visibility.</summary>
        private void SyncColumns()
        {
            if (syncing)
                return;
            syncing = true;
            try
            {
                foreach (DataGridViewColumn vc in view.Columns.Cast<DataGridViewColumn>().ToList())
                    if (vc != indentViewColumn && !Columns.Contains(vc.Tag as GridViewDataColumn))
                        view.Columns.Remove(vc);
                int indent = GroupDescriptors.Count == 0 ? 0 : (int)TableElement.CellElementProvider.GetElementSize(indentColumn).Width;
                indentViewColumn.Visible = indent > 0;
                if (indent > 0)
                    indentViewColumn.Width = Math.Max(indent, indentViewColumn.MinimumWidth);
                indentViewColumn.DisplayIndex = 0;
                for (int i = 0; i < Columns.Count; i++)
                {
                    GridViewDataColumn c = Columns[i];
                    DataGridViewColumn vc = view.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Tag == c);
                    if (vc == null)
                    {
                        c.PropertyChanged -= Column_PropertyChanged;
                        c.PropertyChanged += Column_PropertyChanged;
                        vc = c is GridViewCommandColumn ? new DataGridViewButtonColumn() : (DataGridViewColumn)new DataGridViewTextBoxColumn();
                        vc.Tag = c;
                        vc.SortMode = DataGridViewColumnSortMode.Programmatic;
                        view.Columns.Add(vc);
                    }
                    vc.Name = c.Name;
                    vc.HeaderText = c.HeaderText;
                    vc.Visible = c.IsVisible;
                    vc.AutoSizeMode = autoSizeColumnsMode == GridViewAutoSizeColumnsMode.Fill ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None;
                    if (autoSizeColumnsMode == GridViewAutoSizeColumnsMode.None)
                        vc.Width = Math.Max(c.Width, vc.MinimumWidth);
                    else
                        vc.FillWeight = Math.Max(1, c.Width);
                    vc.DisplayIndex = i + 1;
                }
            }
            finally
            {
                syncing = false;
            }
            view.Invalidate();
        }

        private void Column_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GridViewColumn.Width) && syncing)
                return;
            SyncColumns();
        }

        /// <summary>
        /// A column dragged in the view is moved in Columns too (reported as a Move); a column that does
        /// not allow reordering goes back to its place.
        /// </summary>
        private void OnUserReorder()
        {
            if (syncing || reorderPending || !view.IsHandleCreated)
                return;
            reorderPending = true;
            view.BeginInvoke((Action)(() =>
            {
                reorderPending = false;
                List<GridViewDataColumn> shown = view.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex)
                    .Select(c => c.Tag as GridViewDataColumn).Where(c => c != null).ToList();
                bool allowed = true;
                for (int i = 0; i < shown.Count; i++)
                    if (shown[i] != Columns[i] && (!shown[i].AllowReorder || !Columns[i].AllowReorder))
                        allowed = false;
                if (allowed)
                {
                    for (int i = 0; i < shown.Count; i++)
                        if (Columns[i] != shown[i])
                            Columns.Move(Columns.IndexOf(shown[i]), i);
                }
                SyncColumns();
            }));
        }

        private void View_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (syncing || autoSizeColumnsMode != GridViewAutoSizeColumnsMode.None || !(e.Column.Tag is GridViewDataColumn c))
                return;
            syncing = true;
            try { c.Width = e.Column.Width; }
            finally { syncing = false; }
        }

        private void View_RowHeightChanged(object sender, DataGridViewRowEventArgs e)
        {
            if (syncing || e.Row.Index < 0 || e.Row.Index >= displayRows.Count)
                return;
            var args = new RowHeightChangingEventArgs(displayRows[e.Row.Index], e.Row.Height);
            RowHeightChanging?.Invoke(this, args);
            if (args.Cancel && view.IsHandleCreated)
            {
                int index = e.Row.Index;
                view.BeginInvoke((Action)(() =>
                {
                    syncing = true;
                    try
                    {
                        if (index < view.RowCount)
                            view.Rows[index].Height = TableElement.RowHeight;
                    }
                    finally { syncing = false; }
                }));
            }
        }

        /// <summary>A header click sorts by that column: ascending, then descending, then unsorted.</summary>
        private void View_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || !(view.Columns[e.ColumnIndex].Tag is GridViewDataColumn c))
                return;
            SortDescriptor d = SortDescriptors.FirstOrDefault(x => x.PropertyName == c.Name);
            ListSortDirection? next = d == null ? ListSortDirection.Ascending
                : d.Direction == ListSortDirection.Ascending ? ListSortDirection.Descending : (ListSortDirection?)null;
            SortDescriptors.Clear();
            if (next != null)
                SortDescriptors.Add(new SortDescriptor { PropertyName = c.Name, Direction = next.Value });
        }

        private void View_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < displayRows.Count && displayRows[e.RowIndex] is GridViewGroupRowInfo g)
            {
                g.IsExpanded = !g.IsExpanded;
                Relayout();
            }
            else if (e.RowIndex >= 0 && e.RowIndex < displayRows.Count && e.ColumnIndex >= 0
                && view.Columns[e.ColumnIndex].Tag is GridViewCommandColumn command && displayRows[e.RowIndex].DataBoundItem != null)
            {
                CommandCellClick?.Invoke(this, new GridViewCellEventArgs(displayRows[e.RowIndex], command));
            }
        }

        private void View_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
                return;
            var args = new ContextMenuOpeningEventArgs();
            ContextMenuOpening?.Invoke(this, args);
            // Only the control's ContextMenuStrip is shown here, and nothing appears when it is
            // null, unlike Telerik's RadGridView, which opens its own built-in context menu.
            if (!args.Cancel && ContextMenuStrip != null)
                ContextMenuStrip.Show(view, e.Location);
        }

        private string CellText(int row, int column)
        {
            if (row < 0 || row >= displayRows.Count || !(view.Columns[column].Tag is GridViewDataColumn c))
                return null;
            return GetValue(displayRows[row], c)?.ToString();
        }

        private void View_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= displayRows.Count)
                return;
            var row = new GridRowElement(displayRows[e.RowIndex])
            {
                IsSelected = (e.State & DataGridViewElementStates.Selected) != 0,
                IsCurrent = view.CurrentCellAddress.Y == e.RowIndex,
            };
            ViewRowFormatting?.Invoke(this, new RowFormattingEventArgs(row));
            rowElements[e.RowIndex] = row;
        }

        private void View_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if (groupTitles.TryGetValue(e.RowIndex, out var title))
            {
                groupTitles.Remove(e.RowIndex);
                var g = (GridViewGroupRowInfo)displayRows[e.RowIndex];
                Rectangle t = new Rectangle(title.Item2, e.RowBounds.Y, e.RowBounds.Right - title.Item2, e.RowBounds.Height);
                title.Item1.PaintText(e.Graphics, t, (g.IsExpanded ? "- " : "+ ") + g.HeaderText, Font, title.Item3);
            }
            if (!rowElements.TryGetValue(e.RowIndex, out GridRowElement row) || !row.DrawBorder)
                return;
            Rectangle r = e.RowBounds;
            r.Width = Math.Min(r.Width, view.Columns.GetColumnsWidth(DataGridViewElementStates.Visible) + (view.RowHeadersVisible ? view.RowHeadersWidth : 0));
            bool fill = row.DrawFill;
            row.DrawFill = false;
            row.PaintBox(e.Graphics, r, Color.Empty);
            row.DrawFill = fill;
        }

        /// <summary>Paints one cell from its element, after the formatting events have styled it.</summary>
        private void View_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex < 0)
                return;
            GridViewColumn column = view.Columns[e.ColumnIndex].Tag as GridViewColumn;
            Font font = Font;
            Rectangle r = e.CellBounds;
            if (e.RowIndex < 0)
            {
                var header = new GridHeaderCellElement(column) { DrawBorder = true, BorderColor = SystemColors.ControlDark, TextAlignment = column.HeaderTextAlignment };
                if (column is GridViewDataColumn)
                    ViewCellFormatting?.Invoke(header, new CellFormattingEventArgs(header));
                header.PaintBox(e.Graphics, r, SystemColors.Control);
                header.PaintText(e.Graphics, r, column is GridViewDataColumn ? column.HeaderText : "", font, SystemColors.ControlText);
                SortDescriptor d = SortDescriptors.FirstOrDefault(x => x.PropertyName == column.Name);
                if (d != null)
                    new Primitives.ArrowPrimitive(d.Direction == ListSortDirection.Ascending ? ArrowDirection.Up : ArrowDirection.Down)
                        .Paint(e.Graphics, new Rectangle(r.Right - 14, r.Y, 12, r.Height), header.ForeColor.IsEmpty ? SystemColors.ControlText : header.ForeColor);
                e.Handled = true;
                return;
            }
            if (e.RowIndex >= displayRows.Count)
                return;
            GridViewRowInfo row = displayRows[e.RowIndex];
            rowElements.TryGetValue(e.RowIndex, out GridRowElement rowElement);
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            Color back = rowElement != null && !rowElement.BackColor.IsEmpty ? rowElement.BackColor
                : selected ? SystemColors.Highlight : view.DefaultCellStyle.BackColor;
            Color fore = selected ? SystemColors.HighlightText : view.DefaultCellStyle.ForeColor.IsEmpty ? ForeColor : view.DefaultCellStyle.ForeColor;
            using (var b = new SolidBrush(back))
                e.Graphics.FillRectangle(b, r);
            if (column is GridViewIndentColumn)
            {
                e.Handled = true;
                return;
            }
            GridCellElement cell;
            if (row is GridViewGroupRowInfo)
            {
                // The group's title spans the row, so it is drawn after the row's cells (RowPostPaint)
                // from the element of the first cell after the indent.
                cell = new GridGroupContentCellElement(row, column) { BackColor = back };
                ViewCellFormatting?.Invoke(cell, new CellFormattingEventArgs(cell));
                cell.PaintBox(e.Graphics, r, back);
                if (!groupTitles.ContainsKey(e.RowIndex) || groupTitles[e.RowIndex].Item2 > r.X)
                    groupTitles[e.RowIndex] = Tuple.Create(cell, r.X, fore);
                e.Handled = true;
                return;
            }
            cell = column is GridViewCommandColumn ? new GridCommandCellElement(row, column) : new GridDataCellElement(row, column);
            cell.Value = GetValue(row, column);
            cell.IsSelected = selected;
            cell.IsCurrent = view.CurrentCellAddress == new Point(e.ColumnIndex, e.RowIndex);
            cell.TextAlignment = column.TextAlignment;
            var args = new CellFormattingEventArgs(cell);
            ViewCellFormatting?.Invoke(cell, args);
            CellFormatting?.Invoke(cell, args);
            int spacing = TableElement.CellSpacing;
            Rectangle inner = new Rectangle(r.X, r.Y, r.Width - spacing, r.Height - spacing);
            cell.PaintBox(e.Graphics, inner, back);
            if (cell is GridCommandCellElement command)
            {
                Rectangle button = Rectangle.Inflate(inner, -2, -2);
                if (!command.CommandButton.IsSet("Text"))
                    command.CommandButton.Text = cell.Text ?? cell.Value?.ToString() ?? "";
                command.CommandButton.Paint(e.Graphics, button, font, fore);
            }
            else
            {
                cell.PaintText(e.Graphics, inner, cell.Value?.ToString(), font, fore);
            }
            e.Handled = true;
        }

        internal override RadElement HitTestElement(Point point)
        {
            DataGridView.HitTestInfo hit = view.HitTest(point.X, point.Y);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader && view.Columns[hit.ColumnIndex].Tag is GridViewDataColumn hc)
                return new GridHeaderCellElement(hc);
            int rowIndex = hit.RowIndex;
            if (rowIndex < 0)
            {
                for (int i = view.FirstDisplayedScrollingRowIndex; i >= 0 && i < view.RowCount; i++)
                {
                    Rectangle rr = view.GetRowDisplayRectangle(i, false);
                    if (rr.Height == 0)
                        break;
                    if (point.Y >= rr.Top && point.Y < rr.Bottom)
                        rowIndex = i;
                }
            }
            if (rowIndex < 0 || rowIndex >= displayRows.Count)
                return null;
            GridViewRowInfo row = displayRows[rowIndex];
            if (hit.Type != DataGridViewHitTestType.Cell || !(view.Columns[hit.ColumnIndex].Tag is GridViewDataColumn c) || row.DataBoundItem == null)
                return new GridRowElement(row);
            if (c is GridViewCommandColumn)
            {
                var cell = new GridCommandCellElement(row, c) { Value = GetValue(row, c) };
                Rectangle bounds = Rectangle.Inflate(view.GetCellDisplayRectangle(hit.ColumnIndex, rowIndex, false), -2, -2);
                return bounds.Contains(point) ? (RadElement)cell.CommandButton : cell;
            }
            return new GridDataCellElement(row, c) { Value = GetValue(row, c) };
        }

        /// <summary>Orders values of one column: nulls first, then comparable values, else by text.</summary>
        private sealed class ValueComparer : IComparer<object>
        {
            internal static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object x, object y)
            {
                if (x == null || y == null)
                    return x == null ? (y == null ? 0 : -1) : 1;
                if (x is IComparable cx && x.GetType() == y.GetType())
                    return cx.CompareTo(y);
                return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
            }
        }
    }
}
