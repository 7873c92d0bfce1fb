/*
 * Declares a callback type that receives only its sender and returns nothing.
 */
using System.Windows.Forms;

namespace Lanvibex.MideNia.AlgoTradeForm
{
    public delegate void AllOrdersConfirmedHandler(object sender);
}
