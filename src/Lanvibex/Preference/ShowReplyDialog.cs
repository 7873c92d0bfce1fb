/*
 * Three reply-dialog display modes with implicit values 0, 1 and 2 in declaration order. Inserting
 * or reordering members changes the number behind each name.
 */
using System.Windows.Forms;
using velveVan.Trade;
using velveVan.FEModule;
using AlgoTrade.AlgoTradeWrapper;
using Lanvibex.OblaNor.Quote;
using Lanvibex.OblaNor.Menu;
using Lanvibex.MideNia.Tickets;
using Lanvibex.MideNia.AlgoTradeForm;
using Lanvibex.Util;
using Lanvibex.OblaNor.Position;
using Lanvibex.MideNia;
using Lanvibex.OblaNor.AccounsSummary;
using Lanvibex.OblaNor;
using teldaRex;
namespace Lanvibex.Preference
{
    public enum ShowReplyDialog
    {
        SHOW_ALL 
        ,
        HIDE_SUCCESS 
        ,
        HIDE_ALL 
    };
}
