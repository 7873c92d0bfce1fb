using System;
using Dapfor.Net.Ui;

namespace Lanvibex.OblaNor.DapforGrid
{
    /// <summary>
    /// A column of a Dapfor position or quote grid, and whether it shows a profit or loss (such
    /// cells are coloured by sign). A column's saved state is "id%:%visible%:%visible index".
    /// </summary>
    public class FXGridColumn
    {
        private const string STATE_SEPERATOR = "%:%";

        public Column Column { get; private set; }
        public bool IsPL { get; set; }

        public FXGridColumn(Column column) : this(column, false)
        {
        }

        public FXGridColumn(Column column, bool isPL)
        {
            Column = column;
            IsPL = isPL;
        }

        public static string GetColumnStateString(Column col)
        {
            return col.Id + STATE_SEPERATOR + col.Visible + STATE_SEPERATOR + col.VisibleIndex;
        }

        /// <summary>
        /// Applies the visibility of a saved state when the state is this column's; false when it
        /// is another column's or can't be read.
        /// </summary>
        public bool TrySetColumnVisible(string columnState)
        {
            string[] state = SplitState(columnState);
            bool visible;
            if (state == null || !bool.TryParse(state[1], out visible))
            {
                return false;
            }
            Column.Visible = visible;
            return true;
        }

        /// <summary>
        /// Moves the column to the saved position when the state is this column's; a negative
        /// position leaves it where it is.
        /// </summary>
        public bool TrySetColumnVisibleIndex(string columnState)
        {
            string[] state = SplitState(columnState);
            int index;
            if (state == null || !int.TryParse(state[2], out index))
            {
                return false;
            }
            if (index >= 0)
            {
                Column.VisibleIndex = index;
            }
            return true;
        }

        private string[] SplitState(string columnState)
        {
            string[] state = columnState.Split(new string[] { STATE_SEPERATOR }, StringSplitOptions.None);
            return state.Length == 3 && state[0] == Column.Id ? state : null;
        }
    }
}
