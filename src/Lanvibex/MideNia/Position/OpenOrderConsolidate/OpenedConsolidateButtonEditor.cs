/*
 * Grid edit button that enables itself per row from that row's FXOrderConsolidateItem
 * isActionEnabled flag.
 */
namespace Lanvibex.MideNia.Position.OpenOrderConsolidate
{
    using Lanvibex.OblaNor.DapforGrid;
    using Lanvibex.OblaNor.Position;
    using Dapfor.Net.Ui;

    internal class OpenedConsolidateButtonEditor : FXDapforEditButton
    {
        protected override bool IsButtonEnabled(Cell cell)
        {
            // The cast throws InvalidCastException if the row's data object is another type.
            FXOrderConsolidateItem item = (FXOrderConsolidateItem)cell.Row.DataObject;

            return item.isActionEnabled;
        }
    }
}
