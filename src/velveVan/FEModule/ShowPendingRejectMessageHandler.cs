using System.Collections.Generic;
using belriNo;

namespace velveVan.FEModule
{
    /// <summary>
    /// All affected orders arrive in one call as a list, not one call per order.
    /// </summary>
    public delegate void ShowPendingRejectMessageHandler(List<FXOrderConsolidateHistorical> listOrder);
}
