// Stand-in for Dapfor .Net Grid (namespace Dapfor.Net.Ui): headers, columns, rows, cells, appearances and
// settings of the grid. Own code written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Dapfor.Net.Formats;

namespace Dapfor.Net.Ui
{
    public enum SortDirection { None, Ascending, Descending }

    public enum ExpansionButtonBehaviour { DisplayForHasChildren, GroupNodes }

    [Flags]
    public enum PaintPart { BackColor = 1, Text = 2, Image = 4 }

    [Flags]
    public enum BorderSide { Left = 1, Top = 2, Right = 4, Bottom = 8 }

    /// <summary>Text and background colour of a kind of row.</summary>
    public class Appearance
    {
        public Appearance(Color foreColor, Color backColor)
        {
            ForeColor = foreColor;
            BackColor = backColor;
        }

        public Color ForeColor { get; set; }

        public Color BackColor { get; set; }
    }

    public class GridAppearance
    {
        public Appearance EvenRows { get; set; } = new Appearance(SystemColors.WindowText, SystemColors.Window);

        public Appearance OddRows { get; set; } = new Appearance(SystemColors.WindowText, SystemColors.Window);

        public bool VerticalLines { get; set; }

        public Color VerticalLinesColor { get; set; } = SystemColors.ControlLight;

        public bool HorizontalLines { get; set; }

        public Color HorizontalLinesColor { get; set; } = SystemColors.ControlLight;
    }

    public class ColumnAppearance
    {
        /// <summary>Alignment of the caption and of the column's cell text.</summary>
        public ContentAlignment CaptionTextAlignment { get; set; } = ContentAlignment.MiddleLeft;
    }

    public class CellAppearance
    {
        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }
    }

    public class GridSelection
    {
        private readonly Grid grid;

        internal GridSelection(Grid grid) { this.grid = grid; }

        /// <summary>When false, rows cannot be selected.</summary>
        public bool Enabled { get; set; } = true;

        public bool MultipleEnabled { get => grid.View.MultiSelect; set => grid.View.MultiSelect = value; }
    }

    /// <summary>The stand-in does not flash changed cells; the flag is kept.</summary>
    public class GridHighlighting
    {
        public bool Enabled { get; set; } = true;
    }

    /// <summary>The stand-in has no drag and drop of rows; the flag is kept.</summary>
    public class GridDragAndDrop
    {
        public bool Enabled { get; set; }
    }

    /// <summary>The stand-in draws no hot frame around an editable cell; the flag is kept.</summary>
    public class GridEditInPlace
    {
        public bool HotFrameEnabled { get; set; } = true;
    }

    /// <summary>
    /// Where expansion buttons go. Unless the behaviour is GroupNodes, the grid keeps a button column
    /// of ButtonWidth pixels in front of the rows.
    /// </summary>
    public class GridHierarchy
    {
        private readonly Grid grid;
        private ExpansionButtonBehaviour behaviour;
        private int buttonWidth;

        internal GridHierarchy(Grid grid) { this.grid = grid; }

        public ExpansionButtonBehaviour ButtonBehaviour { get => behaviour; set { behaviour = value; grid.SyncRowHeaders(); } }

        public int ButtonWidth { get => buttonWidth; set { buttonWidth = value; grid.SyncRowHeaders(); } }
    }

    /// <summary>
    /// A column. Id names the member of each row's data object that the column shows; Name is the caption.
    /// An Editor of type UITypeEditorEx paints and edits its cells; a Format turns values into text.
    /// </summary>
    public class Column
    {
        private string name, description;
        private bool visible = true;
        private int width = 80;
        private SortDirection sortDirection;
        internal Header Header;

        public Column(string id, string name)
        {
            Id = id;
            this.name = name;
        }

        public string Id { get; }

        public string Name { get => name; set { name = value; Header?.Grid?.SyncColumns(); } }

        public string Description { get => description; set => description = value; }

        public bool Visible
        {
            get => visible;
            set
            {
                if (visible == value)
                    return;
                visible = value;
                Header?.Grid?.SyncColumns();
                Header?.Grid?.OnColumnVisibilityChanged(this);
            }
        }

        public int Width { get => width; set { width = value; Header?.Grid?.SyncColumns(); } }

        public bool Movable { get; set; } = true;

        private bool grouped;
        private int groupIndex;

        /// <summary>Grouped columns split the rows into groups by their values, in GroupIndex order.</summary>
        public bool Grouped { get => grouped; set { grouped = value; Header?.Grid?.Rebuild(); } }

        public int GroupIndex { get => groupIndex; set { groupIndex = value; Header?.Grid?.Rebuild(); } }

        public ColumnAppearance Appearance { get; } = new ColumnAppearance();

        public UITypeEditor Editor { get; set; }

        public IFormat Format { get; set; }

        /// <summary>Position in the header; setting it moves the column there.</summary>
        public int VisibleIndex
        {
            get => Header == null ? -1 : Header.IndexOf(this);
            set => Header?.Move(this, value);
        }

        public SortDirection SortDirection
        {
            get => sortDirection;
            set
            {
                if (sortDirection == value)
                    return;
                sortDirection = value;
                Header?.OnSortChanged(this);
            }
        }

        /// <summary>Repaints the column's cells.</summary>
        public void InvalidateCells() => Header?.Grid?.InvalidateColumn(this);
    }

    /// <summary>The columns of a grid, in display order.</summary>
    public class Header : IEnumerable<Column>
    {
        private readonly List<Column> columns = new List<Column>();
        internal Grid Grid;

        public Header()
        {
            SortedColumns = new SortedColumnCollection(this);
        }

        /// <summary>Whether the user may change the columns; the stand-in's users can always move and sort.</summary>
        public bool Configurable { get; set; } = true;

        public IList<Column> Columns => columns.AsReadOnly();

        public int Count => columns.Count;

        public Column this[int index] => columns[index];

        public Column this[string id] => columns.FirstOrDefault(c => c.Id == id);

        public SortedColumnCollection SortedColumns { get; }

        /// <summary>Height of the caption row.</summary>
        public int Height => Grid == null ? 20 : Grid.View.ColumnHeadersHeight;

        public void Add(Column column)
        {
            column.Header = this;
            columns.Add(column);
            if (column.SortDirection != SortDirection.None)
                SortedColumns.Insert(column);
            Grid?.SyncColumns();
            Grid?.Rebuild();
        }

        internal int IndexOf(Column c) => columns.IndexOf(c);

        internal void Move(Column c, int index)
        {
            int from = columns.IndexOf(c);
            index = Math.Max(0, Math.Min(index, columns.Count - 1));
            if (from < 0 || from == index)
                return;
            columns.RemoveAt(from);
            columns.Insert(index, c);
            Grid?.SyncColumns();
            Grid?.OnColumnMoved(c);
        }

        internal void OnSortChanged(Column c)
        {
            if (c.SortDirection == SortDirection.None)
                SortedColumns.Remove(c);
            else
                SortedColumns.Insert(c);
            Grid?.OnColumnSortChanged(c);
        }

        /// <summary>
        /// Sets each visible column's width to fit its caption (withCaptions) and the text of its cells, in
        /// the shown rows only when visibleRows is true.
        /// </summary>
        public void AdjustColumns(bool withCaptions, bool visibleRows)
        {
            if (Grid == null)
                return;
            Font font = Grid.Font;
            IEnumerable<Row> rows = visibleRows ? Grid.DisplayedRows() : Grid.Rows;
            foreach (Column c in columns.Where(x => x.Visible))
            {
                int w = withCaptions ? TextRenderer.MeasureText(c.Name ?? "", font).Width + 20 : 10;
                foreach (Row r in rows)
                    w = Math.Max(w, TextRenderer.MeasureText(r[c.Id].Text, font).Width + 8);
                c.Width = w;
            }
        }

        public IEnumerator<Column> GetEnumerator() => columns.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => columns.GetEnumerator();
    }

    /// <summary>The sorted columns, first sort key first; Clear unsorts them all.</summary>
    public class SortedColumnCollection : IEnumerable<Column>
    {
        private readonly List<Column> list = new List<Column>();
        private readonly Header header;

        internal SortedColumnCollection(Header header) { this.header = header; }

        public int Count => list.Count;

        public Column this[int index] => list[index];

        public void Clear()
        {
            foreach (Column c in list.ToList())
                c.SortDirection = SortDirection.None;
        }

        internal void Insert(Column c)
        {
            if (!list.Contains(c))
                list.Add(c);
        }

        internal void Remove(Column c) => list.Remove(c);

        public IEnumerator<Column> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    public class HeaderCollection : IEnumerable<Header>
    {
        private readonly List<Header> list = new List<Header>();
        private readonly Grid grid;

        internal HeaderCollection(Grid grid) { this.grid = grid; }

        public int Count => list.Count;

        public Header this[int index] => list[index];

        /// <summary>Adds a header; the grid shows the columns of its first header.</summary>
        public void Add(Header header)
        {
            header.Grid = grid;
            list.Add(header);
            grid.SyncColumns();
            grid.Rebuild();
        }

        public void Clear()
        {
            foreach (Header h in list)
                h.Grid = null;
            list.Clear();
            grid.SyncColumns();
            grid.Rebuild();
        }

        public IEnumerator<Header> GetEnumerator() => list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
    }

    /// <summary>The rows in display order, group rows included.</summary>
    public class RowCollection : IEnumerable<Row>
    {
        private readonly Grid grid;

        internal RowCollection(Grid grid) { this.grid = grid; }

        public int Count => grid.DisplayRows.Count;

        public Row this[int index] => grid.DisplayRows[index];

        public IEnumerator<Row> GetEnumerator() => grid.DisplayRows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A row: one data object, or (IsGroup) the head of a group holding the grouped values.</summary>
    public class Row
    {
        private readonly Grid grid;
        private int height;
        internal readonly Dictionary<string, object> GroupValues;
        internal int Index = -1;

        internal Row(Grid grid, object dataObject, Dictionary<string, object> groupValues)
        {
            this.grid = grid;
            DataObject = dataObject;
            GroupValues = groupValues;
            height = grid.View.RowTemplate.Height;
        }

        public object DataObject { get; }

        public bool IsGroup => GroupValues != null;

        /// <summary>Position among the shown rows.</summary>
        public int VisibleIndex => Index;

        public bool Selected => Index >= 0 && Index < grid.View.RowCount && (grid.View.Rows.GetRowState(Index) & DataGridViewElementStates.Selected) != 0;

        public int Height
        {
            get => height;
            set
            {
                height = Math.Max(value, 2);
                if (Index >= 0 && Index < grid.View.RowCount)
                    grid.View.Rows[Index].Height = height;
            }
        }

        public Cell this[string id] => new Cell(this, grid.FindColumn(id), Rectangle.Empty);

        public Cell this[int index] => new Cell(this, grid.Header?[index], Rectangle.Empty);

        /// <summary>Fits the height to one line of the grid's font.</summary>
        public void Adjust() => Height = grid.Font.Height + 6;

        internal object GetValue(Column column)
        {
            if (column == null)
                return null;
            if (IsGroup)
                return GroupValues.TryGetValue(column.Id, out object v) ? v : null;
            return Grid.Member(DataObject, column.Id);
        }
    }

    /// <summary>One column of one row: its value, its text (through the column's Format) and its colours.</summary>
    public class Cell
    {
        internal Cell(Row row, Column column, Rectangle bounds)
        {
            Row = row;
            Column = column;
            VirtualBounds = bounds;
        }

        public Row Row { get; }

        public Column Column { get; }

        public object Value => Row.GetValue(Column);

        public string Text
        {
            get
            {
                object v = Value;
                if (Column?.Format != null)
                    return Column.Format.Format(new DataField(v));
                return v?.ToString() ?? "";
            }
        }

        public CellAppearance Appearance { get; } = new CellAppearance();

        /// <summary>Bounds of the cell in the grid's client area.</summary>
        public Rectangle VirtualBounds { get; }
    }

    internal sealed class DataField : Data.IDataField
    {
        internal DataField(object value) { Value = value; }

        public object Value { get; }
    }

    public class GridRowEventArgs : EventArgs
    {
        internal GridRowEventArgs(Row row) { Row = row; }

        public Row Row { get; }
    }

    public class GridColumnEventArgs : EventArgs
    {
        internal GridColumnEventArgs(Column column) { Column = column; }

        public Column Column { get; }
    }

    /// <summary>
    /// Painting of one cell. Parts names what the default painting (UITypeEditorEx.PaintCell) still
    /// draws: a handler that draws something itself removes that part.
    /// </summary>
    public class PaintCellEventArgs : EventArgs
    {
        internal PaintCellEventArgs(Graphics graphics, Cell cell, Font font)
        {
            Graphics = graphics;
            Cell = cell;
            Font = font;
            Render = new GridRender(font);
        }

        public Graphics Graphics { get; }

        public Cell Cell { get; }

        public Font Font { get; }

        public PaintPart Parts { get; set; } = PaintPart.BackColor | PaintPart.Text | PaintPart.Image;

        public GridRender Render { get; }
    }

    /// <summary>Drawing helpers for cells.</summary>
    public class GridRender
    {
        internal GridRender(Font font) { DefaultFont = font; }

        public Font DefaultFont { get; }

        public void Fill(Color color, Rectangle bounds, Graphics graphics)
        {
            using (var b = new SolidBrush(color))
                graphics.FillRectangle(b, bounds);
        }

        public void DrawFrame(Color color, Rectangle bounds, ButtonBorderStyle style, Graphics graphics)
        {
            DrawFrame(color, bounds, style, BorderSide.Left | BorderSide.Top | BorderSide.Right | BorderSide.Bottom, graphics);
        }

        /// <summary>Draws the chosen sides of the bounds' edge (the last pixel row and column inside it).</summary>
        public void DrawFrame(Color color, Rectangle bounds, ButtonBorderStyle style, BorderSide sides, Graphics graphics)
        {
            if (style == ButtonBorderStyle.None || bounds.Width <= 0 || bounds.Height <= 0)
                return;
            using (var p = new Pen(color))
            {
                if (style == ButtonBorderStyle.Dashed)
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                else if (style == ButtonBorderStyle.Dotted)
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                int l = bounds.Left, t = bounds.Top, r = bounds.Right - 1, b = bounds.Bottom - 1;
                if ((sides & BorderSide.Left) != 0) graphics.DrawLine(p, l, t, l, b);
                if ((sides & BorderSide.Top) != 0) graphics.DrawLine(p, l, t, r, t);
                if ((sides & BorderSide.Right) != 0) graphics.DrawLine(p, r, t, r, b);
                if ((sides & BorderSide.Bottom) != 0) graphics.DrawLine(p, l, b, r, b);
            }
        }
    }
}
