// Stand-in for Dapfor .Net Grid (Dapfor.Net.Ui.Grid). Own code written from the project's callers: a Windows
// Forms DataGridView in virtual mode shows one row per object of the bound list (a column shows the member its
// Id names), sorted by the header's sorted columns and split into groups by grouped columns; each cell is
// painted through the PaintCell event and the column's editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dapfor.Net.Editors;

namespace Dapfor.Net.Ui
{
    public class Grid : UserControl
    {
        private readonly List<Row> dataRows = new List<Row>();
        private object dataSource;
        private IBindingList boundList;
        private bool syncing, reorderPending;
        internal List<Row> DisplayRows = new List<Row>();
        internal readonly GridView View;

        public Grid()
        {
            View = new GridView(this)
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToOrderColumns = true,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                BorderStyle = BorderStyle.None,
                CellBorderStyle = DataGridViewCellBorderStyle.None,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
            };
            View.RowTemplate.Height = Font.Height + 6;
            Headers = new HeaderCollection(this);
            Rows = new RowCollection(this);
            Appearance = new GridAppearance();
            Selection = new GridSelection(this);
            Hierarchy = new GridHierarchy(this);
            View.CellValueNeeded += (s, e) =>
            {
                if (e.RowIndex < DisplayRows.Count)
                    e.Value = DisplayRows[e.RowIndex][((Column)View.Columns[e.ColumnIndex].Tag).Id].Text;
            };
            View.CellPainting += View_CellPainting;
            View.ColumnHeaderMouseClick += View_ColumnHeaderMouseClick;
            View.CellMouseDown += View_CellMouseDown;
            View.ColumnDisplayIndexChanged += (s, e) => OnUserReorder();
            View.ColumnWidthChanged += View_ColumnWidthChanged;
            View.SelectionChanged += (s, e) =>
            {
                if (!Selection.Enabled && View.SelectedRows.Count > 0)
                    View.ClearSelection();
            };
            View.KeyDown += (s, e) => OnKeyDown(e);
            View.KeyUp += (s, e) => OnKeyUp(e);
            View.KeyPress += (s, e) => OnKeyPress(e);
            View.MouseDown += (s, e) => OnMouseDown(e);
            View.MouseUp += (s, e) => OnMouseUp(e);
            View.MouseClick += (s, e) => OnMouseClick(e);
            View.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
            View.MouseMove += (s, e) => OnMouseMove(e);
            Controls.Add(View);
        }

        public event EventHandler<PaintCellEventArgs> PaintCell;
        public event EventHandler<GridRowEventArgs> RowAdded;
        public event EventHandler<GridColumnEventArgs> ColumnMoved;
        public event EventHandler<GridColumnEventArgs> ColumnVisibilityChanged;
        public event EventHandler<GridColumnEventArgs> ColumnSortChanged;

        public HeaderCollection Headers { get; }

        public RowCollection Rows { get; }

        public GridAppearance Appearance { get; }

        public GridSelection Selection { get; }

        public GridHighlighting Highlighting { get; } = new GridHighlighting();

        public GridHierarchy Hierarchy { get; }

        public GridDragAndDrop DragAndDrop { get; } = new GridDragAndDrop();

        public GridEditInPlace EditInPlace { get; } = new GridEditInPlace();

        /// <summary>A list (or list source) of data objects; an IBindingList is followed as it changes.</summary>
        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                BindData();
            }
        }

        /// <summary>The header whose columns the grid shows (the first one).</summary>
        internal Header Header => Headers.Count > 0 ? Headers[0] : null;

        internal Column FindColumn(string id) => Header?[id];

        /// <summary>Called when the user changes a column's width.</summary>
        protected virtual void OnColumnWidthChanged(Column column)
        {
        }

        /// <summary>Scrolls the rows unless a handler marked the wheel event handled.</summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!(e is HandledMouseEventArgs h && h.Handled))
                View.Wheel(e);
        }

        internal void RaiseMouseWheel(MouseEventArgs e) => OnMouseWheel(e);

        internal void OnColumnMoved(Column c) => ColumnMoved?.Invoke(this, new GridColumnEventArgs(c));

        internal void OnColumnVisibilityChanged(Column c) => ColumnVisibilityChanged?.Invoke(this, new GridColumnEventArgs(c));

        internal void OnColumnSortChanged(Column c)
        {
            SyncColumns();
            Rebuild();
            ColumnSortChanged?.Invoke(this, new GridColumnEventArgs(c));
        }

        internal void InvalidateColumn(Column c)
        {
            DataGridViewColumn vc = ViewColumn(c);
            if (vc != null)
                View.InvalidateColumn(vc.Index);
        }

        internal IEnumerable<Row> DisplayedRows()
        {
            int first = View.FirstDisplayedScrollingRowIndex;
            if (first < 0)
                return Enumerable.Empty<Row>();
            return DisplayRows.Skip(first).Take(View.DisplayedRowCount(true));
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

        private DataGridViewColumn ViewColumn(Column c) => View.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Tag == c);

        internal void SyncRowHeaders()
        {
            View.RowHeadersVisible = Hierarchy.ButtonBehaviour != ExpansionButtonBehaviour.GroupNodes && Hierarchy.ButtonWidth >= 4;
            if (View.RowHeadersVisible)
                View.RowHeadersWidth = Hierarchy.ButtonWidth;
        }

        /// <summary>Makes the view's columns match the first header: order, caption, width, visibility, sort glyph.</summary>
        internal void SyncColumns()
        {
            if (syncing)
                return;
            syncing = true;
            try
            {
                List<Column> columns = Header?.ToList() ?? new List<Column>();
                foreach (DataGridViewColumn vc in View.Columns.Cast<DataGridViewColumn>().ToList())
                    if (!columns.Contains(vc.Tag as Column))
                        View.Columns.Remove(vc);
                for (int i = 0; i < columns.Count; i++)
                {
                    Column c = columns[i];
                    DataGridViewColumn vc = ViewColumn(c);
                    if (vc == null)
                    {
                        vc = new DataGridViewTextBoxColumn { Tag = c, SortMode = DataGridViewColumnSortMode.Programmatic };
                        View.Columns.Add(vc);
                    }
                    vc.HeaderText = c.Name;
                    vc.Visible = c.Visible;
                    vc.Width = Math.Max(c.Width, vc.MinimumWidth);
                    vc.DisplayIndex = i;
                    vc.HeaderCell.Style.Alignment = Align(c.Appearance.CaptionTextAlignment);
                    vc.HeaderCell.SortGlyphDirection = c.SortDirection == SortDirection.Ascending ? SortOrder.Ascending
                        : c.SortDirection == SortDirection.Descending ? SortOrder.Descending : SortOrder.None;
                }
            }
            finally
            {
                syncing = false;
            }
            View.Invalidate();
        }

        private static DataGridViewContentAlignment Align(ContentAlignment a) => (DataGridViewContentAlignment)(int)a;

        private void BindData()
        {
            if (boundList != null)
                boundList.ListChanged -= BoundList_ListChanged;
            object source = dataSource is IListSource ls ? ls.GetList() : dataSource;
            boundList = source as IBindingList;
            if (boundList != null)
                boundList.ListChanged += BoundList_ListChanged;
            foreach (Row r in dataRows)
                if (r.DataObject is INotifyPropertyChanged n)
                    n.PropertyChanged -= Item_PropertyChanged;
            dataRows.Clear();
            if (source is IEnumerable items && !(source is string))
            {
                foreach (object item in items)
                {
                    var row = new Row(this, item, null);
                    dataRows.Add(row);
                    if (item is INotifyPropertyChanged n)
                        n.PropertyChanged += Item_PropertyChanged;
                    RowAdded?.Invoke(this, new GridRowEventArgs(row));
                }
            }
            Rebuild();
        }

        private void BoundList_ListChanged(object sender, ListChangedEventArgs e) => OnUiThread(BindData);

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e) => OnUiThread(View.Invalidate);

        private void OnUiThread(Action action)
        {
            if (View.IsHandleCreated && View.InvokeRequired)
                View.BeginInvoke(action);
            else
                action();
        }

        /// <summary>Sorts the rows by the sorted columns, puts group rows before each group, and shows them.</summary>
        internal void Rebuild()
        {
            IEnumerable<Row> rows = dataRows;
            Header header = Header;
            if (header != null)
            {
                IOrderedEnumerable<Row> sorted = null;
                List<Column> groups = header.Where(c => c.Grouped).OrderBy(c => c.GroupIndex).ToList();
                foreach (Column c in groups)
                    sorted = sorted == null ? rows.OrderBy(r => r.GetValue(c), ValueComparer.Instance) : sorted.ThenBy(r => r.GetValue(c), ValueComparer.Instance);
                foreach (Column c in header.SortedColumns)
                {
                    Column col = c;
                    Func<Row, object> key = r => r.GetValue(col);
                    bool desc = c.SortDirection == SortDirection.Descending;
                    sorted = sorted == null
                        ? (desc ? rows.OrderByDescending(key, ValueComparer.Instance) : rows.OrderBy(key, ValueComparer.Instance))
                        : (desc ? sorted.ThenByDescending(key, ValueComparer.Instance) : sorted.ThenBy(key, ValueComparer.Instance));
                }
                rows = sorted ?? rows;
                if (groups.Count > 0)
                    rows = WithGroupRows(rows.ToList(), groups);
            }
            List<Row> selected = DisplayRows.Where(r => r.Selected).ToList();
            foreach (Row r in DisplayRows)
                r.Index = -1;
            DisplayRows = rows.ToList();
            for (int i = 0; i < DisplayRows.Count; i++)
                DisplayRows[i].Index = i;
            View.RowCount = 0;
            if (View.Columns.Count == 0)
                return;
            View.RowCount = DisplayRows.Count;
            View.ClearSelection();
            foreach (Row r in DisplayRows)
            {
                if (r.Height != View.RowTemplate.Height)
                    View.Rows[r.Index].Height = r.Height;
                if (selected.Contains(r))
                    View.Rows[r.Index].Selected = true;
            }
            View.Invalidate();
        }

        private List<Row> WithGroupRows(List<Row> rows, List<Column> groups)
        {
            var result = new List<Row>();
            Row head = null;
            foreach (Row r in rows)
            {
                if (head == null || groups.Any(c => !Equals(head.GroupValues[c.Id], r.GetValue(c))))
                {
                    head = new Row(this, null, groups.ToDictionary(c => c.Id, c => r.GetValue(c)));
                    result.Add(head);
                }
                result.Add(r);
            }
            return result;
        }

        /// <summary>Paints a cell: PaintCell handlers first, then the column's editor or the default painting.</summary>
        private void View_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= DisplayRows.Count)
                return;
            Row row = DisplayRows[e.RowIndex];
            var cell = new Cell(row, (Column)View.Columns[e.ColumnIndex].Tag, e.CellBounds);
            bool selected = Selection.Enabled && (e.State & DataGridViewElementStates.Selected) != 0;
            Appearance rowLook = row.VisibleIndex % 2 == 0 ? Appearance.EvenRows : Appearance.OddRows;
            cell.Appearance.BackColor = selected ? SystemColors.Highlight : row.IsGroup ? SystemColors.Control : rowLook.BackColor;
            cell.Appearance.ForeColor = selected ? SystemColors.HighlightText : rowLook.ForeColor;
            var args = new PaintCellEventArgs(e.Graphics, cell, Font);
            PaintCell?.Invoke(this, args);
            if (cell.Column.Editor is UITypeEditorEx editor && editor.GetPaintCellSupported() && !row.IsGroup)
                editor.PaintCell(args);
            else
                DefaultEditor.PaintCell(args);
            Rectangle r = e.CellBounds;
            if (Appearance.VerticalLines)
                args.Render.DrawFrame(Appearance.VerticalLinesColor, r, ButtonBorderStyle.Solid, BorderSide.Right, e.Graphics);
            if (Appearance.HorizontalLines)
                args.Render.DrawFrame(Appearance.HorizontalLinesColor, r, ButtonBorderStyle.Solid, BorderSide.Bottom, e.Graphics);
            e.Handled = true;
        }

        private static readonly UITypeEditorEx DefaultEditor = new UITypeEditorEx();

        /// <summary>A header click sorts by that column alone: ascending, then descending, then unsorted.</summary>
        private void View_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || Header == null || !(View.Columns[e.ColumnIndex].Tag is Column c))
                return;
            SortDirection next = c.SortDirection == SortDirection.None ? SortDirection.Ascending
                : c.SortDirection == SortDirection.Ascending ? SortDirection.Descending : SortDirection.None;
            foreach (Column other in Header.SortedColumns.Where(x => x != c).ToList())
                other.SortDirection = SortDirection.None;
            c.SortDirection = next;
        }

        /// <summary>A press on a cell of a column with an editor lets the editor edit it.</summary>
        private void View_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= DisplayRows.Count)
                return;
            Row row = DisplayRows[e.RowIndex];
            Column column = (Column)View.Columns[e.ColumnIndex].Tag;
            if (row.IsGroup || !(column.Editor is UITypeEditorEx editor))
                return;
            var cell = new Cell(row, column, View.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false));
            View.BeginInvoke((Action)(() => editor.EditCell(new EditorService(View), cell, StartEditReason.Mouse)));
        }

        /// <summary>A column dragged in the view moves in the header too; an unmovable one goes back.</summary>
        private void OnUserReorder()
        {
            if (syncing || reorderPending || !View.IsHandleCreated || Header == null)
                return;
            reorderPending = true;
            View.BeginInvoke((Action)(() =>
            {
                reorderPending = false;
                List<Column> shown = View.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => (Column)c.Tag).ToList();
                Header header = Header;
                bool allowed = true;
                for (int i = 0; i < shown.Count; i++)
                    if (shown[i] != header[i] && (!shown[i].Movable || !header[i].Movable))
                        allowed = false;
                if (allowed)
                {
                    for (int i = 0; i < shown.Count; i++)
                        if (header[i] != shown[i])
                            header.Move(shown[i], i);
                }
                SyncColumns();
            }));
        }

        private void View_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (syncing || !(e.Column.Tag is Column c))
                return;
            syncing = true;
            try { c.Width = e.Column.Width; }
            finally { syncing = false; }
            OnColumnWidthChanged(c);
        }

        /// <summary>Orders values: nulls first, then comparable values, else by text.</summary>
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

        /// <summary>
        /// Places an editor's control over its cell and waits until the edit closes. A button started by
        /// the press that began the edit is clicked at once.
        /// </summary>
        private sealed class EditorService : IGridEditorService
        {
            private readonly DataGridView view;
            private StopEditReason? closed;

            internal EditorService(DataGridView view) { this.view = view; }

            public StopEditReason CellEditControl(Control control, Rectangle bounds, StartEditReason reason)
            {
                closed = null;
                control.Bounds = bounds;
                view.Controls.Add(control);
                control.Focus();
                try
                {
                    if (reason == StartEditReason.Mouse && control is IButtonControl button)
                        button.PerformClick();
                    while (closed == null && !control.IsDisposed && control.ContainsFocus)
                    {
                        Application.DoEvents();
                        Thread.Sleep(10);
                    }
                }
                finally
                {
                    if (!control.IsDisposed)
                        view.Controls.Remove(control);
                }
                return closed ?? StopEditReason.Autoclose;
            }

            public void CloseCellControl(StopEditReason reason) => closed = reason;
        }

        /// <summary>The inner view; mouse-wheel turns go through the grid's OnMouseWheel.</summary>
        internal sealed class GridView : DataGridView
        {
            private readonly Grid grid;

            internal GridView(Grid grid) { this.grid = grid; }

            protected override void OnMouseWheel(MouseEventArgs e) =>
                grid.RaiseMouseWheel(e as HandledMouseEventArgs ?? new HandledMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));

            internal void Wheel(MouseEventArgs e) => base.OnMouseWheel(e);
        }
    }
}
