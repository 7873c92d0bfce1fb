/*
 * Provides a base form for position windows built on a Dapfor grid, keeping a preference object in
 * step with the grid's column layout and sort. Derived forms must override Grid and Pref, because
 * the base versions return null. Once AddGridColumnListener has run, a column move or visibility
 * change writes the header's full column list into Pref, and a sort change writes the first sorted
 * column into Pref. UpdateColor separately repaints the PL columns in columnList when the form
 * itself is recoloured.
 */
using Lanvibex.OblaNor.DapforGrid;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.MideNia.Base.Form;
using Dapfor.Net.Ui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Lanvibex.MideNia.Position
{
    public class FXPositionBaseForm : FXBaseForm
    {
        /// <summary>
        /// Both return null here; a derived form must override them before any listener or handler
        /// method runs, since those use Grid and Pref directly.
        /// </summary>
        protected virtual FXTGridControl Grid { get { return null; } }
        protected virtual FXPositionPref Pref { get { return null; } }

        protected List<Column> GroupableColumn = new List<Column>();
        /// <summary>
        /// UpdateColor reads this list to find which columns to repaint.
        /// </summary>
        protected List<FXGridColumn> columnList = new List<FXGridColumn>();

        public FXPositionBaseForm()
        {
        }

        public FXPositionBaseForm(bool bStartOnLoadThread) : base(bStartOnLoadThread)
        {
        }

        /// <summary>
        /// Each call adds another subscription, so calling it twice without
        /// RemoveGridColumnListener makes every handler run twice per event.
        /// </summary>
        protected virtual void AddGridColumnListener()
        {
            Grid.ColumnMoved += Grid_ColumnMoved;
            Grid.ColumnVisibilityChanged += Grid_ColumnVisibilityChanged;
            Grid.SortChanged += Grid_SortChanged;
        }

        protected virtual void RemoveGridColumnListener()
        {
            Grid.ColumnMoved -= Grid_ColumnMoved;
            Grid.ColumnVisibilityChanged -= Grid_ColumnVisibilityChanged;
            Grid.SortChanged -= Grid_SortChanged;
        }

        protected virtual void Grid_ColumnVisibilityChanged(object sender, GridColumnEventArgs e)
        {
            OnGridConfigChanged();
        }

        protected virtual void Grid_ColumnMoved(object sender, GridColumnEventArgs e)
        {
            OnGridConfigChanged();
        }

        /// <summary>
        /// Saves every header column in its current order, not just the one that changed; with no
        /// header nothing is saved.
        /// </summary>
        protected virtual void OnGridConfigChanged()
        {
            if (Grid.Header != null)
            {
                Pref.SetColumnList(Grid.Header.Columns.Cast<Column>().ToList());
            }
        }

        public override void UpdateColor(Control control)
        {
            base.UpdateColor(control);
            // Repaints only when this form is the control being recoloured, not any child; only
            // columns flagged IsPL are invalidated, so their cells redraw with the new colours.
            if (control == this)
            {
                foreach (FXGridColumn c in columnList)
                {
                    if (c.IsPL)
                    {
                        c.Column.InvalidateCells();
                    }
                }
            }
        }

        protected virtual void Grid_SortChanged(object sender, EventArgs e)
        {
            // Only the first sorted column is kept, so any secondary sort columns are lost; with
            // no sorted column the saved sort is cleared to null and None.
            if (Grid.Header.SortedColumns.Count > 0)
            {
                Column column = Grid.Header.SortedColumns[0];
                Pref.SortedColID = column.Id;
                Pref.SortedDirection = column.SortDirection;
            }
            else
            {
                Pref.SortedColID = null;
                Pref.SortedDirection = SortDirection.None;
            }
        }
    }
}
