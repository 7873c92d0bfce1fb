/*
 * Provides the Telerik RadGrid version of the position base form, saving the grid's column layout
 * and sort into a FXPositionPrefV2 preference object. As in the older form, derived classes must
 * override Grid and Pref. ApplyPrefAndListen is the entry point: it restores any saved layout and
 * sort, then subscribes the handlers. After that, column moves and visibility changes pass the
 * whole grid to Pref.SetColumnList, and sort changes save the first sort descriptor.
 */
using Lanvibex.OblaNor.TelerikGrid;
using Lanvibex.MideNia.Base.Control.FXTelerik;
using Lanvibex.MideNia.Base.Form;
using System.Collections.Generic;
using Telerik.WinControls.UI;

namespace Lanvibex.MideNia.Position
{
    public class FXPositionBaseFormV2 : FXBaseForm
    {
        protected virtual FXTRadGrid Grid { get { return null; } }
        protected virtual FXPositionPrefV2 Pref { get { return null; } }

        protected List<FXGridColumn> columnList = new List<FXGridColumn>();

        public FXPositionBaseFormV2()
        {
        }

        public FXPositionBaseFormV2(bool bStartOnLoadThread) : base(bStartOnLoadThread)
        {
        }

        /// <summary>
        /// Builds a data column bound to the given field name, with its header text passed through
        /// the localizer, and wraps it in an FXGridColumn.
        /// </summary>
        protected static FXGridColumn Column(string name, string title)
        {
            return new FXGridColumn(new GridViewDataColumn(name) { HeaderText = Localization.Localizer.T(title) });
        }

        /// <summary>
        /// Lays the grid out as the preferences saved it (columns and sort), then saves its
        /// changes from now on.
        /// </summary>
        protected void ApplyPrefAndListen()
        {
            // With no saved column list, both column state and sorting are left as the grid
            // already has them.
            if (Pref != null && Pref.ColumnList != null)
            {
                Pref.ApplyColumnListState(Pref.ColumnList, Grid);
                Pref.ApplySorting(Grid);
            }
            // Subscribing only after the restore means the handlers cannot fire while saved state
            // is being applied, so that state is not written back midway.
            AddGridColumnListener();
        }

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

        protected virtual void Grid_ColumnVisibilityChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnGridConfigChanged();
        }

        protected virtual void Grid_ColumnMoved(object sender, Telerik.WinControls.Data.NotifyCollectionChangedEventArgs e)
        {
            OnGridConfigChanged();
        }

        protected virtual void OnGridConfigChanged()
        {
            // Pref is given the grid itself and reads the column state from it, rather than
            // receiving a column list.
            Pref.SetColumnList(Grid);
        }

        protected virtual void Grid_SortChanged(object sender, GridViewCollectionChangedEventArgs e)
        {
            // Only the first sort descriptor is saved; with none, the direction falls back to
            // Ascending because ListSortDirection has no None value.
            if (Grid.SortDescriptors.Count > 0)
            {
                Pref.SortedColID = Grid.SortDescriptors[0].PropertyName;
                Pref.SortedDirection = Grid.SortDescriptors[0].Direction;
            }
            else
            {
                Pref.SortedColID = null;
                Pref.SortedDirection = System.ComponentModel.ListSortDirection.Ascending;
            }
        }
    }
}
