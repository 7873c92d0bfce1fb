using System;
using static AlgoTrade.Program;

namespace Lanvibex.OblaNor.AlgoTradeData
{
    /// <summary>
    /// One input of a strategy as the launch dialogs edit it: the strategy field's name, its type
    /// (MInt, MDouble, ...) and its value.
    /// </summary>
    public class AlgoTradeInputParameter
    {
        public string Variable { get; private set; }
        public Type Type { get; private set; }
        public MValue MValue { get; set; }

        public AlgoTradeInputParameter(string variable, Type type, MValue value)
        {
            Variable = variable;
            Type = type;
            MValue = value;
        }
    }
}
