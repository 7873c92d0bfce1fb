using AlgoTrade.Interface;

namespace AlgoTrade.BaseFunction
{
    /// <summary>
    /// AlgoTradeの基本的な関数を集約したBaseFunction群
    /// </summary>
    public abstract partial class AlgoTradeBaseFunction : IAlgoTradeFunction
    {
    }
}
