/*
 * Defines an attribute that carries no data, usable only on fields.
 */
using System;
using System.Runtime.CompilerServices;

namespace AlgoTrade
{
    /// <summary>
    /// Placing it on anything other than a field is a compile error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InputParameter : System.Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InputParameter()
        {
        }
    }
}
