using belriNo.Abstractmodel;

namespace Lanvibex.OblaNor.Position
{
    /// <summary>
    /// A row of the hedge settle grid: a position that settling the opposite side can reduce,
    /// either by the auto or by a custom amount (choosing one clears the other). A position that
    /// can't be reduced offers neither.
    /// </summary>
    public class FXHedgeSettleItem : FXOrderConsolidateItem
    {
        private bool autoReduce;
        private bool customReduce;

        public bool CanReduce { get; private set; }

        public FXHedgeSettleItem(FXConsolidateOrderModel order, int nPos, bool canReduce) : base(order, nPos)
        {
            CanReduce = canReduce;
        }

        public bool bAutoReduce
        {
            get { return autoReduce; }
            set
            {
                autoReduce = value && CanReduce;
                if (autoReduce)
                {
                    customReduce = false;
                }
            }
        }

        public bool bCustomReduce
        {
            get { return customReduce; }
            set
            {
                customReduce = value && CanReduce;
                if (customReduce)
                {
                    autoReduce = false;
                }
            }
        }
    }
}
