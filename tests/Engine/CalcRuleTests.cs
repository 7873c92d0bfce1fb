using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using belriNo;
using FXServer;
using velveVan;
using velveVan.FEModule;
using Xunit;

namespace Lanvibex.Tests.Engine
{
    /// <summary>
    /// The P/L and margin rules of FXCalcWorker and FEOrderPLManager, with the product parameters,
    /// branch and prices of a stand-in session.
    /// </summary>
    public class CalcRuleTests : IClassFixture<StandInSession>
    {
        private const int EURUSD = 1;
        private readonly StandInSession session;

        public CalcRuleTests(StandInSession session)
        {
            this.session = session;
        }

        [Fact]
        public async Task PL_IsSignedBySide_AndScaledToPipsOrPrice()
        {
            // The session fixture is shared by every case in the class, so each case logs in
            // itself and logs out in finally, even after a failed assert.
            await session.Login();
            try
            {
                FXClientProductParam eurusd = FEModule.FEControlManager.GetProductParam(FEModule.User.sUserCode, EURUSD);
                decimal inPrice = FXCalcWorker.GetPLByType(1.08500m, 1.08620m, EURUSD, 2m, 0, 0);
                decimal inPips = FXCalcWorker.GetPLPerPips(1.08500m, 1.08620m, EURUSD, 2m, 0);

                // A buy of 2 lots (side 0) from 1.08500 to 1.08620 gains 0.0012 per unit, times 2
                // lots, times the contract size.
                Assert.Equal(0.0012m * 2 * eurusd.nContractSize.Value, inPrice);
                // Pips scale the price P/L by 10^(nDecimal - nPipette); with 5 decimals and 1
                // pipette digit that factor would be 10 000.
                Assert.Equal(inPrice * (decimal)Math.Pow(10, eurusd.nDecimal.Value - eurusd.nPipette.Value), inPips);
                // Side 1 is the sell: the same two prices give the same amount with the opposite
                // sign.
                Assert.Equal(-inPrice, FXCalcWorker.GetPLByType(1.08500m, 1.08620m, EURUSD, 2m, 1, 0));
            }
            finally
            {
                await session.Logout();
            }
        }

        [Fact]
        public async Task FloatingPL_ValuesABuyAtTheBid_AndASellAtTheAsk()
        {
            await session.Login();
            try
            {
                FEControlManager fe = FEModule.FEControlManager;
                FXClientProductParam eurusd = fe.GetProductParam(FEModule.User.sUserCode, EURUSD);
                var pl = new FEOrderPLManager();
                int scale = fe.BranchCurrency.nCalcDecimal;

                decimal? buy = pl.GetFloatingPL(EURUSD, 1m, 0, 1.08500m, 1.08600m, 1.08620m, eurusd, fe.BranchSetting, fe.BranchCurrency, null, scale);
                decimal? sell = pl.GetFloatingPL(EURUSD, 1m, 1, 1.08700m, 1.08600m, 1.08620m, eurusd, fe.BranchSetting, fe.BranchCurrency, null, scale);

                // The buy opened at 1.08500 is valued at the bid 1.08600, a gain of 0.00100 per
                // unit.
                Assert.Equal(0.00100m * eurusd.nContractSize.Value, buy);
                // The sell opened at 1.08700 is valued at the ask 1.08620, a gain of 0.00080 per
                // unit.
                Assert.Equal(0.00080m * eurusd.nContractSize.Value, sell);
                pl.Stop();
            }
            finally
            {
                await session.Logout();
            }
        }

        [Fact]
        public async Task ContractValue_WithoutOwnProduct_UsesTheDefaultProduct()
        {
            await session.Login();
            try
            {
                FEControlManager fe = FEModule.FEControlManager;
                string client = FEModule.User.sUserCode;
                ProductSetting eurusd = session.Server.Settings.Product(EURUSD);
                // The client has no product of its own: one default (empty client code) and one
                // of another client, with ten times the contract size.
                var byDefault = new FXClientProductParam(Records.ProductParam(session.Server.Book.ByClientCode(client), eurusd, session.Server.Settings)) { sClientCode = "" };
                var ofOther = new FXClientProductParam(Records.ProductParam(session.Server.Book.ByClientCode("C00002"), eurusd, session.Server.Settings));
                ofOther.nContractSize *= 10;
                var orders = new List<FXOrderOpen> { new FXOrderOpen(Records.Rec("sClientCode", client, "nMarketCode", EURUSD, "nSide", 0, "numOutstandingSize", 1m)) };
                Func<List<FXClientProductParam>, decimal> value = list => FXCalcWorker.GetContractValue(client, list, orders,
                    fe.BranchCurrency, fe.BranchSetting, fe.QSManager.StreamProductTradingList, FEModule.TradeManager.ControlManager);

                // Retried only so that a quote moving between the two sums cannot fail the case.
                Assert.True(await StandInSession.WaitFor(() =>
                {
                    decimal expected = value(new List<FXClientProductParam> { byDefault });
                    // A positive value proves the default product is used; an equal value with the
                    // other client's product added proves that product is ignored, since its
                    // tenfold contract size would change the sum.
                    return expected > 0 && value(new List<FXClientProductParam> { byDefault, ofOther }) == expected;
                }, 10000));
            }
            finally
            {
                await session.Logout();
            }
        }

        [Fact]
        public async Task NecessaryMargin_IsThePercentageOfTheContractValue()
        {
            await session.Login();
            try
            {
                FEControlManager fe = FEModule.FEControlManager;
                FXClientProductParam eurusd = fe.GetProductParam(FEModule.User.sUserCode, EURUSD);
                decimal? close = FEModule.TradeManager.ControlManager.GetPrevClosingPrice(EURUSD);
                Assert.True(close > 0);

                decimal oneLot = (decimal)fe.GetProductLeverage("EURUSD", 0, 1m).Value;
                decimal twoLots = (decimal)fe.GetProductLeverage("EURUSD", 0, 2m).Value;

                // Margin is contract size times the previous close times the margin percentage,
                // rounded to 2 places; for example 100 000 x 1.085 x 2 / 100 = 2170.00.
                Assert.Equal(Math.Round(eurusd.nContractSize.Value * close.Value * eurusd.numMarginPct.Value / 100m, 2), oneLot);
                // The margin grows linearly with the size.
                Assert.Equal(2 * oneLot, twoLots);
            }
            finally
            {
                await session.Logout();
            }
        }
    }
}
