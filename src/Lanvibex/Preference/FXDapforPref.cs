/*
 * Persists a grid's column layout and sort state as string preferences and restores them onto grid
 * columns. Column state strings are joined with "%,%" under "Header". On restore, each candidate
 * column tries the saved states in order, first for visibility and then for visible index, and
 * stops at the first state it accepts. The sort column id and the direction's integer value are
 * kept under separate keys and applied to the header's matching column.
 */
using Lanvibex.OblaNor.DapforGrid;
using Dapfor.Net.Ui;
using System.Collections.Generic;

namespace Lanvibex.Preference
{
    public class FXDapforPref: FEPreference
    {
        public List<string> ColumnList
        {
            get
            {
                var colList = GetPreference("Header");                
                if (colList != null)
                {
                    // A stored empty string splits into a one-element list holding an empty
                    // string, so the getter returns null only when no "Header" value exists at
                    // all.
                    var listColStr =colList.Split(new string[] { "%,%" }, System.StringSplitOptions.None);
                    return new List<string>(listColStr);
                }
                return null;
            }
            set
            {
                // A null list is stored as an empty string, which the getter reads back as one
                // empty entry rather than null.
                var temp = "";
                if (value != null)
                {
                    temp = string.Join("%,%", value);
                }
                SetPreference("Header", temp);
            }
        }

        public FXDapforPref()
        {
        }

        public FXDapforPref(string prefString) : base(prefString)
        {
        }

        public void ApplyColumnListState(List<string> columnListState, List<FXGridColumn > potentialColumn)
        {
            foreach (var fixedCheck in potentialColumn)
            {
                foreach (var columnState in columnListState)
                {
                    if (fixedCheck.TrySetColumnVisible(columnState))
                        break;
                }
            }

            // Indexes are assigned in a separate pass, after every candidate column's visibility
            // has been set.
            foreach (var fixedCheck in potentialColumn)
            {
                foreach (var columnState in columnListState)
                {
                    if (fixedCheck.TrySetColumnVisibleIndex(columnState))
                        break;
                }
            }
        }

        public void SetColumnList(List<Column> columnList)
        {
            var listColState = new List<string>(columnList.Count);
            foreach (var col in columnList)
            {
                listColState.Add(FXGridColumn.GetColumnStateString(col));
            }
            ColumnList = listColState;
        }

        public void ApplySorting(Header header)
        {
            // Existing sorting is cleared even when no column id is stored, so a missing
            // preference leaves the header unsorted.
            header.SortedColumns.Clear();
            //ApplySorting
            var sortedCol = SortedColID;
            var sortedDir = SortedDirection;
            // Ids are compared exactly, and only the first matching column receives the direction.
            if (sortedCol!=null)
            {
                foreach (var col in header.Columns)
                {
                    if (col.Id == sortedCol)
                    {
                        col.SortDirection = sortedDir;
                        break;
                    }
                }
            }

        }

        public string SortedColID
        {
            get
            {
                var strColID = GetPreference("SortedColID");
                if (strColID != null && strColID.Length>0)
                    return strColID;
                else
                    return null;
            }
            set
            {
                SetPreference("SortedColID", value);
            }
        }

        public Dapfor.Net.Ui.SortDirection SortedDirection
        {
            get
            {
                var strdir = GetPreference("SortedColDir");
                // With no stored value the direction falls back to None; stored text must parse as
                // an int, or int.Parse throws.
                if (strdir != null)
                    return (Dapfor.Net.Ui.SortDirection) (int.Parse(strdir));
                else
                    return Dapfor.Net.Ui.SortDirection.None;
            }
            set
            {
                SetPreference("SortedColDir", ((int)value).ToString());
            }
        }


    }
}
