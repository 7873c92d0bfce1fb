/*
 * Keeps a grid's column layout and sort state in string preferences and hands the actual reading
 * and applying of column state and sorting to FXTRadGrid. Column states are stored under "Header",
 * joined by "%,%". The sort column id is stored under "SortedColID" and the ListSortDirection as
 * its integer value under "SortedColDir".
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lanvibex.MideNia.Base.Control.FXTelerik;

namespace Lanvibex.Preference
{
    public class FXGridPref: FEPreference
    {
        public List<string> ColumnList
        {
            get
            {
                // An empty stored string yields a list with one empty entry; only a missing value
                // returns null.
                var colList = GetPreference("Header");                
                if (colList != null)
                {
                    var listColStr =colList.Split(new string[] { "%,%" }, System.StringSplitOptions.None);
                    return new List<string>(listColStr);
                }
                return null;
            }
            set
            {
                var temp = "";
                if (value != null)
                {
                    temp = string.Join("%,%", value);
                }
                SetPreference("Header", temp);
            }
        }

        public FXGridPref()
        {
        }

        public FXGridPref(string prefString) : base(prefString)
        {
        }

        public void ApplyColumnListState(List<string> columnListState, FXTRadGrid grid)
        {
            grid.ApplyColumnListState(columnListState);
        }

        /// <summary>
        /// Replaces the stored header wholesale with the grid's current column states.
        /// </summary>
        public void SetColumnList(FXTRadGrid grid)
        {
            ColumnList = grid.GetColumnListState();
        }

        public void ApplySorting(FXTRadGrid grid)
        {
            // The grid receives null as the column id when no id, or an empty one, is stored.
            grid.ApplySorting(SortedColID, SortedDirection);
        }

        public string SortedColID
        {
            get
            {
                var strColID = GetPreference("SortedColID");
                if (strColID != null && strColID.Length > 0)
                    return strColID;
                else
                    return null;
            }
            set 
            {
                SetPreference("SortedColID", value);     
            }
        }

        public ListSortDirection SortedDirection
        {
            get
            {
                var strdir = GetPreference("SortedColDir");
                // Without a stored value this defaults to Ascending, unlike FXDapforPref, which
                // falls back to None.
                if (strdir != null)
                    return (ListSortDirection)(int.Parse(strdir));
                else
                    return ListSortDirection.Ascending;
            }
            set 
            { 
                SetPreference("SortedColDir", ((int)value).ToString());
            }
        }


    }
}
