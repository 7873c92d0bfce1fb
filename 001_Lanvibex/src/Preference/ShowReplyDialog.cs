using System.Windows.Forms;
using velveVan.Trade;
using velveVan.FEModule;
using AlgoTrade.AlgoTradeWrapper;
using Lanvibex.OblaNor.Quote;
using Lanvibex.OblaNor.Menu;
using Lanvibex.MideNia.Tickets;
using Lanvibex.MideNia.AlgoTradeForm;
using Lanvibex.Util;
using Lanvibex.MideNia.Settings;
using Lanvibex.OblaNor.Position;
using Lanvibex.DALSATRAVar;
using Lanvibex.MideNia;
using Lanvibex.OblaNor.Backtest;
using Lanvibex.MideNia.Account;
using Lanvibex.PortfolioEvaluator;
using Lanvibex.MideNia.PortfolioEvaluator;
using Lanvibex.MideNia.Tickets.OpenClose;
using Lanvibex.OblaNor.AccounsSummary;
using Lanvibex.OblaNor.DailyTradingLogs;
using Lanvibex.OblaNor.LimitOrder;
using Lanvibex.OblaNor.HistoricalTradingLog;
using Lanvibex.OblaNor;
using teldaRex;
namespace Lanvibex.Preference
{
    /// <summary>
    /// Values are implicit, so SHOW_ALL is 0, HIDE_SUCCESS is 1 and HIDE_ALL is 2. Reordering the
    /// members changes the number each one stands for.
    /// </summary>
    public enum ShowReplyDialog
    {
        SHOW_ALL 
        ,
        HIDE_SUCCESS 
        ,
        HIDE_ALL 
    };
}
