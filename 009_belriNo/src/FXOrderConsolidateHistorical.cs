using belriNo.Abstractmodel;
using teldaRex.Rec;

namespace belriNo
{
    /// <summary>
    /// Adds nothing beyond its own object name.
    /// </summary>
    public class FXOrderConsolidateHistorical : FXConsolidateOrderModel
    {
        public const string OBJECT_NAME = "FXOrderConsolidateHistorical";
    }
}
