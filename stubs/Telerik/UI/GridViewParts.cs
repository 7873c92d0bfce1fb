// Stand-in for Telerik UI for WinForms (namespace Telerik.WinControls.UI): the columns, rows, cell and row
// elements, and event arguments of RadGridView. Own code written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Telerik.WinControls.Data;

namespace Telerik.WinControls.UI
{
    public enum GridViewAutoSizeColumnsMode { None, Fill }

    public enum GridViewSelectionMode { FullRowSelect, CellSelect }

    /// <summary>A column; a change of one of its properties is reported through PropertyChanged.</summary>
    public class GridViewColumn : INotifyPropertyChanged
    {
        private string name, headerText;
        private int width = 100;
        private bool isVisible = true, allowReorder = true;
        private ContentAlignment textAlignment = ContentAlignment.MiddleLeft, headerTextAlignment = ContentAlignment.MiddleCenter;
        internal RadGridView Grid;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get => name; set => Change(ref name, value, nameof(Name)); }

        public string HeaderText { get => headerText ?? name; set => Change(ref headerText, value, nameof(HeaderText)); }

        public int Width { get => width; set => Change(ref width, value, nameof(Width)); }

        public bool IsVisible { get => isVisible; set => Change(ref isVisible, value, nameof(IsVisible)); }

        public bool AllowReorder { get => allowReorder; set => Change(ref allowReorder, value, nameof(AllowReorder)); }

        public ContentAlignment TextAlignment { get => textAlignment; set => Change(ref textAlignment, value, nameof(TextAlignment)); }

        public ContentAlignment HeaderTextAlignment { get => headerTextAlignment; set => Change(ref headerTextAlignment, value, nameof(HeaderTextAlignment)); }

        /// <summary>Position in the grid's column list, or -1 when the column is in no grid.</summary>
        public int Index => Grid == null || !(this is GridViewDataColumn d) ? -1 : Grid.Columns.IndexOf(d);

        private void Change<T>(ref T field, T value, string property)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }

    /// <summary>The column that indents grouped rows; it is sized through the table's CellElementProvider.</summary>
    public class GridViewIndentColumn : GridViewColumn
    {
        public GridViewIndentColumn() { Width = 20; }
    }

    /// <summary>A column showing the member named FieldName of each bound item.</summary>
    public class GridViewDataColumn : GridViewColumn
    {
        public GridViewDataColumn(string fieldName)
        {
            Name = fieldName;
            FieldName = fieldName;
        }

        public string FieldName { get; set; }
    }

    /// <summary>A column drawn as a button in each row; its cell's CommandButton is styled in CellFormatting.</summary>
    public class GridViewCommandColumn : GridViewDataColumn
    {
        public GridViewCommandColumn(string name) : base(name) { }
    }

    /// <summary>Columns by position or name; the name indexer gives null for an unknown name.</summary>
    public class GridViewColumnCollection : Data.ObservableCollection<GridViewDataColumn>
    {
        private readonly RadGridView grid;

        internal GridViewColumnCollection(RadGridView grid) { this.grid = grid; }

        public GridViewDataColumn this[string name] => this.FirstOrDefault(c => c.Name == name);

        protected override void InsertItem(int index, GridViewDataColumn item)
        {
            item.Grid = grid;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Grid = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (GridViewDataColumn c in this)
                c.Grid = null;
            base.ClearItems();
        }
    }

    /// <summary>A data row (one bound item) or, as GridViewGroupRowInfo, a group of rows.</summary>
    public class GridViewRowInfo
    {
        internal readonly RadGridView Grid;
        internal int DisplayIndex = -1;

        internal GridViewRowInfo(RadGridView grid, object item, int index)
        {
            Grid = grid;
            DataBoundItem = item;
            Index = index;
            Cells = new GridViewCellInfoCollection(this);
        }

        public object DataBoundItem { get; }

        /// <summary>Position of the bound item in the data source.</summary>
        public int Index { get; }

        /// <summary>True for every second displayed row, so stripes follow the shown order.</summary>
        public bool IsOdd => DisplayIndex % 2 == 1;

        public bool IsCurrent => Grid.CurrentRow == this;

        public bool IsSelected => Grid.IsRowSelected(this);

        public GridViewCellInfoCollection Cells { get; }

        public virtual ReadOnlyCollection<GridViewRowInfo> ChildRows { get; } = new ReadOnlyCollection<GridViewRowInfo>(new GridViewRowInfo[0]);
    }

    public class GridViewGroupRowInfo : GridViewRowInfo
    {
        internal GridViewGroupRowInfo(RadGridView grid, int level, string headerText, object key, IList<GridViewRowInfo> rows)
            : base(grid, null, -1)
        {
            GroupLevel = level;
            HeaderText = headerText;
            Key = key;
            ChildRows = new ReadOnlyCollection<GridViewRowInfo>(rows);
        }

        internal object Key { get; }

        internal bool IsExpanded = true;

        public int GroupLevel { get; }

        public string HeaderText { get; }

        public override ReadOnlyCollection<GridViewRowInfo> ChildRows { get; }
    }

    /// <summary>The value of one column in one row.</summary>
    public class GridViewCellInfo
    {
        internal GridViewCellInfo(GridViewRowInfo row, GridViewColumn column)
        {
            RowInfo = row;
            ColumnInfo = column;
        }

        public GridViewRowInfo RowInfo { get; }

        public GridViewColumn ColumnInfo { get; }

        public object Value => RowInfo.Grid.GetValue(RowInfo, ColumnInfo);
    }

    /// <summary>A row's cells, one per grid column, in column order.</summary>
    public class GridViewCellInfoCollection : IEnumerable<GridViewCellInfo>
    {
        private readonly GridViewRowInfo row;

        internal GridViewCellInfoCollection(GridViewRowInfo row) { this.row = row; }

        public int Count => row.DataBoundItem == null ? 0 : row.Grid.Columns.Count;

        public GridViewCellInfo this[int index] => new GridViewCellInfo(row, row.Grid.Columns[index]);

        public GridViewCellInfo this[string name] => new GridViewCellInfo(row, row.Grid.Columns[name]);

        public IEnumerator<GridViewCellInfo> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The grid's settings that are not about one column: kept for callers of MasterTemplate.</summary>
    public class GridViewTemplate : ISupportInitialize
    {
        private readonly RadGridView grid;

        internal GridViewTemplate(RadGridView grid) { this.grid = grid; }

        /// <summary>Makes one column per public member of the bound items when the grid has none.</summary>
        public bool AutoGenerateColumns { get; set; } = true;

        /// <summary>The stand-in never shows a new-row line; the flag is kept.</summary>
        public bool AllowAddNewRow { get; set; } = true;

        public TableViewDefinition ViewDefinition { get; set; } = new TableViewDefinition();

        public void BeginInit() => grid.BeginInit();

        public void EndInit() => grid.EndInit();
    }

    public class TableViewDefinition
    {
    }

    public class GridCellElement : LightVisualElement
    {
        internal GridCellElement(GridViewRowInfo row, GridViewColumn column)
        {
            RowInfo = row;
            ColumnInfo = column;
        }

        public GridViewRowInfo RowInfo { get; }

        public GridViewColumn ColumnInfo { get; }

        public object Value { get; internal set; }

        public bool IsSelected { get; internal set; }

        public bool IsCurrent { get; internal set; }

        public bool IsOddRow => RowInfo != null && RowInfo.IsOdd;
    }

    public class GridHeaderCellElement : GridCellElement
    {
        internal GridHeaderCellElement(GridViewColumn column) : base(null, column) { }
    }

    public class GridDataCellElement : GridCellElement
    {
        internal GridDataCellElement(GridViewRowInfo row, GridViewColumn column) : base(row, column) { }
    }

    public class GridCommandCellElement : GridDataCellElement
    {
        internal GridCommandCellElement(GridViewRowInfo row, GridViewColumn column) : base(row, column)
        {
            CommandButton = AddChild(new RadButtonElement());
        }

        public RadButtonElement CommandButton { get; }
    }

    public class GridGroupContentCellElement : GridCellElement
    {
        internal GridGroupContentCellElement(GridViewRowInfo row, GridViewColumn column) : base(row, column) { }
    }

    public class GridRowElement : LightVisualElement
    {
        internal GridRowElement(GridViewRowInfo row) { RowInfo = row; }

        public GridViewRowInfo RowInfo { get; }

        public bool IsSelected { get; internal set; }

        public bool IsCurrent { get; internal set; }
    }

    /// <summary>The grid's table: row height, cell spacing (gaps that show the row fill) and background.</summary>
    public class GridTableElement : LightVisualElement
    {
        private readonly RadGridView grid;
        private CellElementProvider provider;

        internal GridTableElement(RadGridView grid)
        {
            this.grid = grid;
            provider = new CellElementProvider(this);
        }

        public int RowHeight { get => Get(nameof(RowHeight), 24); set { Set(nameof(RowHeight), value); grid.UpdateView(); } }

        public int CellSpacing { get => Get(nameof(CellSpacing), 0); set => Set(nameof(CellSpacing), value); }

        public CellElementProvider CellElementProvider { get => provider; set { provider = value; grid.UpdateView(); } }

        /// <summary>Applies layout changes (row height, indent size, colours) to the view.</summary>
        public void UpdateView() => grid.UpdateView();
    }

    /// <summary>Sizes cells per column; a subclass can give a column (such as the indent column) another size.</summary>
    public class CellElementProvider
    {
        private readonly GridTableElement table;

        public CellElementProvider(GridTableElement tableElement) { table = tableElement; }

        public virtual SizeF GetElementSize(GridViewColumn item) => new SizeF(item.Width, table.RowHeight);
    }

    public class CellFormattingEventArgs : EventArgs
    {
        internal CellFormattingEventArgs(GridCellElement cell)
        {
            CellElement = cell;
        }

        public GridCellElement CellElement { get; }

        public GridViewRowInfo Row => CellElement.RowInfo;

        public GridViewColumn Column => CellElement.ColumnInfo;

        public int RowIndex => Row == null ? -1 : Row.Index;

        public int ColumnIndex => Column == null ? -1 : Column.Index;
    }

    public delegate void CellFormattingEventHandler(object sender, CellFormattingEventArgs e);

    public class RowFormattingEventArgs : EventArgs
    {
        internal RowFormattingEventArgs(GridRowElement row) { RowElement = row; }

        public GridRowElement RowElement { get; }
    }

    public delegate void RowFormattingEventHandler(object sender, RowFormattingEventArgs e);

    public class GridViewCellEventArgs : EventArgs
    {
        internal GridViewCellEventArgs(GridViewRowInfo row, GridViewColumn column)
        {
            Row = row;
            Column = column;
        }

        public GridViewRowInfo Row { get; }

        public GridViewColumn Column { get; }
    }

    public delegate void GridViewCellEventHandler(object sender, GridViewCellEventArgs e);

    public class ContextMenuOpeningEventArgs : CancelEventArgs
    {
    }

    public class RowHeightChangingEventArgs : CancelEventArgs
    {
        internal RowHeightChangingEventArgs(GridViewRowInfo row, int newHeight)
        {
            Row = row;
            NewHeight = newHeight;
        }

        public GridViewRowInfo Row { get; }

        public int NewHeight { get; }
    }

    public class GridViewBindingCompleteEventArgs : EventArgs
    {
    }

    public class GridViewCollectionChangedEventArgs : EventArgs
    {
        internal GridViewCollectionChangedEventArgs(NotifyCollectionChangedAction action) { Action = action; }

        public NotifyCollectionChangedAction Action { get; }
    }
}
