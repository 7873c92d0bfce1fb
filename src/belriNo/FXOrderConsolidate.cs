/*
 * Wraps an NRecord as a consolidated order and stamps it with its object name. It can fold a
 * separate limit/stop settle order into itself to form one combined stop-loss/take-profit order.
 */
using belriNo.Abstractmodel;
using teldaRex.Rec;

namespace belriNo
{
    public class FXOrderConsolidate : FXConsolidateOrderModel
    {
        public const string OBJECT_NAME = "FXOrderConsolidate";

        public FXOrderConsolidate(NRecord rec) : base(rec)
        {
            sObjName = OBJECT_NAME;
        }

        /// <summary>The product's name on the quote stream.</summary>
        public string sQSDescription { get { return sProductName; } }

        /// <summary>
        /// Copies the ticket, timestamps, limit/stop ID and order type from limitSettle. It maps
        /// that order's limit price to take-profit and its stop price to stop-loss. nType is forced
        /// to 7 whatever either order held before.
        /// </summary>
        public void UpdateToCombinedSLTPOrder(FXOrderConsolidate limitSettle)
        {
            nTicket = limitSettle.nTicket;
            dtCreateTrade = limitSettle.dtCreateTrade;
            dtCreate = limitSettle.dtCreate;
            nType = 7;
            numTakeProfit = limitSettle.numLimitPrice;
            numStopLoss = limitSettle.numStopPrice;
            nLimitStopID = limitSettle.nLimitStopID;
            dtProcessedTrade = limitSettle.dtProcessedTrade;
            dtProcessed = limitSettle.dtProcessed;
            nOrderType = limitSettle.nOrderType;
        }
    }
}
