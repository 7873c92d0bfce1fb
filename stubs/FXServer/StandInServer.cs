// Stand-in for the real servers the client talks to (server properties, trade, quote and market
// servers), each on its own port of 127.0.0.1. Tests start it in-process: Start(settings) with ports
// set to 0 binds free ports, which the properties text then names.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FXServer
{
    public class StandInServer
    {
        public ServerSettings Settings { get; }
        public PriceFeed Feed { get; }
        public TradeBook Book { get; }
        readonly PropertiesService properties;
        readonly TradeService trade;
        readonly QuoteService quotes;
        readonly MarketService market;

        StandInServer(ServerSettings settings)
        {
            Settings = settings;
            Feed = new PriceFeed(settings);
            Book = new TradeBook(settings, Feed);
            properties = new PropertiesService(settings, PropertiesText);
            trade = new TradeService(settings, Book);
            market = new MarketService(settings, Feed, Book.IsSession);
            quotes = new QuoteService(settings, Feed, Book.IsSession);
        }

        public static StandInServer Start(ServerSettings settings)
        {
            var server = new StandInServer(settings);
            server.trade.Start(settings.ASPort);
            server.quotes.Start(settings.QSPort);
            server.market.Start(settings.MSPort);
            server.properties.Start(settings.PropertiesPort);
            server.Feed.Start();
            return server;
        }

        public int PropertiesPort => properties.Port;
        public int ASPort => trade.Port;
        public int QSPort => quotes.Port;
        public int MSPort => market.Port;
        public string PropertiesUrl => "http://" + Settings.Host + ":" + PropertiesPort + "/server.properties";

        /// <summary>The key=value text of the properties URL: the client.* settings, then every
        /// channel's hosts and ports, pointing at this server.</summary>
        public string PropertiesText()
        {
            var keys = new Dictionary<string, string>(Settings.ClientProperties);
            int channels = int.Parse(keys.TryGetValue("channelNumber", out string n) ? n : "1");
            string host = Settings.Host;
            for (int i = 1; i <= channels; i++)
            {
                keys["ASHosts_" + i] = host;
                keys["ASFromPorts_" + i] = keys["ASToPorts_" + i] = ASPort.ToString();
                keys["ASSslEnabled_" + i] = "false";
                keys["MSHosts_" + i] = host;
                keys["MSFromPorts_" + i] = keys["MSToPorts_" + i] = MSPort.ToString();
                keys["QSHosts_" + i] = host;
                keys["QSPorts_" + i] = QSPort + "-" + QSPort;
                keys["AnnouncementHost_" + i] = "http://" + host + ":" + PropertiesPort + "/";
            }
            var text = new StringBuilder();
            foreach (var kv in keys.OrderBy(k => k.Key))
                text.Append(kv.Key).Append('=').Append(kv.Value).Append("\r\n");
            return text.ToString();
        }

        public void Stop()
        {
            Feed.Stop();
            properties.Stop();
            trade.Stop();
            quotes.Stop();
            market.Stop();
        }
    }
}
