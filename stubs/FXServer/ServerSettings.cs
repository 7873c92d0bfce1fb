// Stand-in for the real servers: the settings of the stand-in (fxserver.properties beside the exe).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace FXServer
{
    /// <summary>One tradable product: "product.N=marketCode|QS code|name|decimals|start mid|spread in points|contract size".</summary>
    public class ProductSetting
    {
        public int MarketCode;
        public string QSCode;
        public string Name;
        public int Decimals;
        public decimal StartMid;
        public int SpreadPoints;
        public int ContractSize;

        public decimal Point => 1m / (decimal)Math.Pow(10, Decimals);
    }

    public class ServerSettings
    {
        public string Folder;
        public string Host = "127.0.0.1";
        public int PropertiesPort, ASPort, QSPort, MSPort;
        public int Seed = 1;
        public int QuoteIntervalMs = 500;
        public int HistoryHours = 48;
        public int BranchCode = 1;
        public string BranchCurrency = "USD";
        public string AccountFile = "accounts.txt";
        public string NewsFile = "news.txt";
        public string AnnouncementFile = "announcements.txt";
        public List<ProductSetting> Products = new List<ProductSetting>();
        /// <summary>Lines "client.key=value": served as they are by the properties URL.</summary>
        public Dictionary<string, string> ClientProperties = new Dictionary<string, string>();

        public static string DefaultPath =>
            Path.Combine(Path.GetDirectoryName(typeof(ServerSettings).Assembly.Location), "fxserver.properties");

        public static ServerSettings Load(string path = null)
        {
            path = Path.GetFullPath(path ?? DefaultPath);
            var s = new ServerSettings { Folder = Path.GetDirectoryName(path) };
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq < 1)
                    continue;
                string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
                if (key.StartsWith("client."))
                    s.ClientProperties[key.Substring(7)] = value;
                else if (key.StartsWith("product."))
                    s.Products.Add(ParseProduct(value));
                else
                    s.Set(key, value);
            }
            return s;
        }

        void Set(string key, string value)
        {
            switch (key)
            {
                case "Host": Host = value; break;
                case "PropertiesPort": PropertiesPort = int.Parse(value); break;
                case "ASPort": ASPort = int.Parse(value); break;
                case "QSPort": QSPort = int.Parse(value); break;
                case "MSPort": MSPort = int.Parse(value); break;
                case "Seed": Seed = int.Parse(value); break;
                case "QuoteIntervalMs": QuoteIntervalMs = int.Parse(value); break;
                case "HistoryHours": HistoryHours = int.Parse(value); break;
                case "BranchCode": BranchCode = int.Parse(value); break;
                case "BranchCurrency": BranchCurrency = value; break;
                case "AccountFile": AccountFile = value; break;
                case "NewsFile": NewsFile = value; break;
                case "AnnouncementFile": AnnouncementFile = value; break;
                default: throw new FormatException("Unknown setting " + key);
            }
        }

        static ProductSetting ParseProduct(string value)
        {
            string[] f = value.Split('|').Select(x => x.Trim()).ToArray();
            return new ProductSetting
            {
                MarketCode = int.Parse(f[0]),
                QSCode = f[1],
                Name = f[2],
                Decimals = int.Parse(f[3]),
                StartMid = decimal.Parse(f[4], CultureInfo.InvariantCulture),
                SpreadPoints = int.Parse(f[5]),
                ContractSize = int.Parse(f[6]),
            };
        }

        public string PathOf(string file) => Path.Combine(Folder, file);

        public ProductSetting Product(int marketCode) => Products.FirstOrDefault(p => p.MarketCode == marketCode);
    }
}
