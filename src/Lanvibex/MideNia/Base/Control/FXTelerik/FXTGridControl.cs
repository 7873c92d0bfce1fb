using System;
using Dapfor.Net.Ui;

namespace Lanvibex.MideNia.Base.Control.FXTelerik
{
    /// <summary>
    /// The position windows' grid: an FXTGrid with one header, set through SetGridHeader, that
    /// reports a change of its sorting through SortChanged.
    /// </summary>
    public class FXTGridControl : FXTGrid
    {
        public event EventHandler SortChanged;

        public FXTGridControl()
        {
            ColumnSortChanged += (sender, e) =>
            {
                if (SortChanged != null)
                {
                    SortChanged(this, EventArgs.Empty);
                }
            };
        }

        /// <summary>
        /// The grid's header, or null before SetGridHeader.
        /// </summary>
        public Header Header
        {
            get
            {
                foreach (Header header in Headers)
                {
                    return header;
                }
                return null;
            }
        }

        public void SetGridHeader(Header header)
        {
            Headers.Clear();
            Headers.Add(header);
        }
    }
}
