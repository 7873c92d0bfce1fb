using Telerik.WinControls.UI;

namespace Lanvibex.OblaNor.TelerikGrid
{
    /// <summary>
    /// A column of a Telerik position grid: the grid column, the format of its text, an extra
    /// formatting handler for its cells, and whether it shows a profit or loss (such cells are
    /// coloured by sign). A column's saved state is "name%:%visible%:%index".
    /// </summary>
    public class FXGridColumn
    {
        private const string STATE_SEPERATOR = "%:%";

        public GridViewDataColumn Column { get; private set; }
        public CommonFormat Format { get; set; }
        public CellFormattingEventHandler CellFormatting { get; set; }
        public bool IsPL { get; set; }

        public FXGridColumn(GridViewDataColumn column) : this(column, false)
        {
        }

        public FXGridColumn(GridViewDataColumn column, bool isPL)
        {
            Column = column;
            IsPL = isPL;
        }

        public static string GetColumnStateString(GridViewDataColumn col)
        {
            return col.Name + STATE_SEPERATOR + col.IsVisible + STATE_SEPERATOR + col.Index;
        }
    }
}
