using System.Collections.Generic;
using belriNo.Abstractmodel;

namespace AlgoTrade.LiveTrade
{
    /// <summary>
    /// Raised with the live list of signal orders whenever one is added or removed.
    /// </summary>
    public delegate void AlgoTradeSignalOrderDidChagnedHandler(List<FXConsolidateOrderModel> signalOrderList);
}
