using System.IO;
using System.Threading.Tasks;
using FXServer;
using Lanvibex.OblaNor.Quote;
using Lanvibex.Util;
using velveVan.FEModule;
using velveVan.Trade;
using Xunit;
using PriceField = Lanvibex.OblaNor.Quote.FXOrderParam.PriceField;

namespace Lanvibex.Tests.Shell
{
    public class OrderParamTests
    {
        [Fact]
        public async Task OrderParam_OfALoggedInClient_GivesItsMaxDeviation_AndSuggestsPricesAwayFromTheQuote()
        {
            ServerSettings settings = ServerSettings.Load();
            // Port 0 lets the server take free ports. The properties URL used below comes from
            // server.PropertiesUrl.
            settings.PropertiesPort = settings.ASPort = settings.QSPort = settings.MSPort = 0;
            settings.ClientProperties["maxDevMinimumPip"] = "1";
            settings.ClientProperties["maxDevMaximumPip"] = "50";
            // The product list and the ranges pair up by position: product 5 takes 10-90 and
            // product 2 takes 3-30. Product 1 is not listed and falls back to 1-50.
            settings.ClientProperties["delayMaxDeviationProduct"] = "5;2";
            settings.ClientProperties["delayMaxDeviationFromTo"] = "10-90;3-30";
            StandInServer server = StandInServer.Start(settings);
            try
            {
                Assert.True(await ServerProperties.Instance.GetServerProperties(new[] { server.PropertiesUrl }, Path.GetTempFileName()));
                ServerProperties.Instance.Init();
                FEModule.Initialize(ServerProperties.Instance, typeof(FXSocket));
                Assert.Equal(2, (await FEModule.LoginUserAsync(0, "demo", "demo1234", true)).Reply);

                // EUR/USD is not in the delay list: the server's range; USD/JPY has its own.
                var eur = new FXOrderParam("C00001", 1);
                Assert.Equal(1, eur.MaxDeviationMinimumValue());
                Assert.Equal(50, eur.MaxDeviationMaximumValue());
                var jpy = new FXOrderParam("C00001", 2);
                Assert.Equal(3, jpy.MaxDeviationMinimumValue());
                Assert.Equal(30, jpy.MaxDeviationMaximumValue());

                // Distances in points of the product's 5 decimals.
                eur.Param.nPriceLimitVariationLimit = 20;
                eur.Param.nPriceStopVariationLimit = 30;
                eur.Param.nSLTPVariationLimit = 10;
                eur.Param.nOCOLimit = 5;
                eur.Param.nOCOStop = 30;
                int buy = OrderSide.BUY.Type, sell = OrderSide.SELL.Type;
                // The spread is 20 points (0.00020) at the product's 5 decimals.
                decimal bid = 1.08500m, ask = 1.08520m;
                // A buy limit suggests the bid itself (1.08500) and a sell limit suggests the ask
                // (1.08520).
                Assert.Equal(1.08500m, eur.GetSuggestedPrice(PriceField.LimitPrice, false, true, buy, bid, ask, null));
                Assert.Equal(1.08520m, eur.GetSuggestedPrice(PriceField.LimitPrice, false, true, sell, bid, ask, null));
                // Stops sit nPriceStopVariationLimit (30 points) away from the quote: ask 1.08520
                // + 0.00030 for a buy, bid 1.08500 - 0.00030 for a sell.
                Assert.Equal(1.08550m, eur.GetSuggestedPrice(PriceField.StopPrice, false, false, buy, bid, ask, null));
                Assert.Equal(1.08470m, eur.GetSuggestedPrice(PriceField.StopPrice, false, false, sell, bid, ask, null));
                // Without an ask there is no suggestion.
                Assert.Null(eur.GetSuggestedPrice(PriceField.LimitPrice, false, true, buy, bid, null, null));
                // An OCO stop keeps the OCO gap from the limit when that is farther than the quote's.
                Assert.Equal(1.08605m, eur.GetSuggestedPrice(PriceField.StopPrice, true, true, buy, bid, ask, 1.08600m));
                // With a limit below the quote, the quote side wins: ask 1.08520 + 0.00020 =
                // 1.08540.
                Assert.Equal(1.08540m, eur.GetSuggestedPrice(PriceField.StopPrice, true, true, buy, bid, ask, 1.08400m));
                // Take-profit and stop-loss are placed from the limit price.
                Assert.Equal(1.08010m, eur.GetSuggestedPrice(PriceField.TakeProfit, false, true, buy, bid, ask, 1.08000m));
                // IsCheckIfDoneOCO lives on the shared ServerProperties instance, and the next
                // steps depend on its value.
                ServerProperties.Instance.IsCheckIfDoneOCO = false;
                // 1.08000 - 10 points = 1.07990.
                Assert.Equal(1.07990m, eur.GetSuggestedPrice(PriceField.StopLoss, false, true, buy, bid, ask, 1.08000m));
                // Without a limit price there is nothing to place a take-profit from.
                Assert.Null(eur.GetSuggestedPrice(PriceField.TakeProfit, false, true, buy, bid, ask, null));
                // With the if-done OCO check the stop-loss keeps the OCO stop gap from the take-profit.
                ServerProperties.Instance.IsCheckIfDoneOCO = true;
                // Take-profit 1.08010 - nOCOStop (30 points) = 1.07980.
                Assert.Equal(1.07980m, eur.GetSuggestedPrice(PriceField.StopLoss, false, true, buy, bid, ask, 1.08000m));
            }
            finally
            {
                // Closes the market manager and logs out before stopping the server, so the logout
                // can still reach it and the next test starts without a session.
                if (FEModule.FEMarketControlManager != null)
                {
                    FEModule.FEMarketControlManager.Close();
                    FEModule.FEMarketControlManager = null;
                }
                if (FEModule.TradeManager != null)
                    await FEModule.LogoutUser(false);
                server.Stop();
            }
        }
    }
}
