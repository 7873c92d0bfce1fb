using velveVan.Cache;
using velveVan.LocalResource;
using velveVan.SocketClient;
using velveVan.SocketClient.Handler;
using velveVan.Trade.Engines.Orders;
using velveVan.Trade.Engines.Orders.Command;
using velveVan.Trade.Listener;
using belriNo;
using belriNo.Abstractmodel;
using jaldaNia;
using iFXUtil.Const;
using QuoteClient;
using Ref;
using System.Collections.Concurrent;
using iFXUtil.DAO;
using iFXUtil.Log;
using QuoteClient.MsgHandler;
using iFXUtil.Helper;
using belriNo.FEModel.QuoteGroup;
using velveVan.Trade.Engines.Orders.Model;
using Ref.Engine.Orders;
using QuoteClient.Handler;
using velveVan.Trade.Engines.Executes;
using velveVan.MarketClient;
using velveVan.MarketClient.Handler;
using velveVan.Trade.Engines;
using zalleVan;
using velveVan.Cross;
using velveVan.SocketClient.Handler.FEHandler;
using System.Net.Sockets;
using belriNo.FEModel;
using belriNo.FEModel.Orders;
using velveVan.Trade.Command;
using velveVan.TradeAPI;
using System.Net.NetworkInformation;
using velveVan.Trade.Signout;
using System.Web.Script.Serialization;
using velveVan.Trade.Account;
using System.Security.Cryptography;
using belriNo.FEModel.TradingMode;
using velveVan.AppUtil.Listener;
using velveVan.MarketClient.Node.ChartNode.Engine;
using ReferenceExchangeRate4DotNet;
using velveVan.MarketClient.Writer;

namespace velveVan.FEModule
{
    public partial class FEControlManager : FEClientUpdateListener, ClientUpdateListener
    {
    }
}
