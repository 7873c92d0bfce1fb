/*
 * Simulates order handling for a backtest against the current quote in numAsk and numBid.
 * SubmitOpenOrder either opens a market position in openOrderFXList at once or queues a pending
 * limit, stop or OCO order in limitOpenOrderList. On each pass, CheckAllLimitOrder turns reached
 * pending orders into market opens, and CheckAllOrderSLTP closes positions whose stop loss or take
 * profit is hit. SubmitCloseOrder reduces or removes a position and records a close entry in
 * closeOrderFXList. It also books profit, loss and commission into the account balance and adds an
 * evaluator trade to tradeMap. Order and ticket numbers come from two shared counters, each taken
 * under its own lock, and most other platform calls throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlgoTrade.BaseFunction;
using static AlgoTrade.Program;
using static AlgoTrade.LiveTrade.MTError;
using velveVan;
using belriNo;

namespace Backtester.LanvibexAlgoTradeBacktest
{
	public partial class AlgoTradeBacktestFunction : AlgoTradeBaseFunction
	{
		#region AlgoTrade code help region

		/// <summary>
		/// Fills the pending limit, stop and OCO orders that the current quote reaches and drops the expired ones.
		/// </summary>
		void CheckAllLimitOrder()
		{
			// The loop works on a copy taken under the lock, so removing filled or expired orders
			// from limitOpenOrderList does not break the enumeration.
			List<GalvoFen> limitOpenOrderListCopy;
			lock (limitOpenOrderList)
			{
				limitOpenOrderListCopy = new List<GalvoFen>(limitOpenOrderList);
			}
			foreach (GalvoFen fxt in limitOpenOrderListCopy)
			{
				// Expiry is checked before any price test, so an order past its expiration is
				// dropped even if the quote would fill it on this pass.
				if (fxt.dtExpiration.HasValue && fxt.dtExpiration.Value < this.GetServerTimeNow().csDatetime)
				{
					// cancel the order because its expiration was expired.
					limitOpenOrderList.Remove(fxt);
					continue;
				}

				// An OCO order passes through both the limit and the stop branch. Each fill ends
				// with continue, so at most one leg fires, and the limit leg is tried first.
				if (fxt.bIsLimitOrder || fxt.bIsOCOOrder)
				{
					// A buy limit fills when the ask is at or below the limit price, and it opens
					// at the limit price, not the quote. For example, a limit at 1.1000 with the
					// ask at 1.0995 opens a buy at 1.1000.
					if (fxt.nSide == (int)FXSide.Buy && (decimal)numAsk <= fxt.numLimitPrice && fxt.numLimitPrice != null) // it is limit order and ask price <= limit buy price.
					{
						// cmd 0 makes SubmitOpenOrder open a market position, which takes fresh
						// order and ticket numbers, so the position's ticket differs from the
						// pending order's ticket. A null stop loss or take profit is passed as 0,
						// which means none.
						SubmitOpenOrder((MString)fxt.sProductName, (MInt)0, (MDouble)(double)fxt.numSize, (MDouble)(double)(fxt.numLimitPrice.Value), (MInt)0, (fxt.numStopLoss != null) ? (MDouble)(double)fxt.numStopLoss : (MDouble)0, (fxt.numTakeProfit != null) ? (MDouble)(double)fxt.numTakeProfit : (MDouble)0, fxt.sRemark, (fxt.nMagicNumber != null) ? (MInt?)(MInt)fxt.nMagicNumber.Value : null, null, null);
						limitOpenOrderList.Remove(fxt);
						continue;
					}
					else if (fxt.nSide == (int)FXSide.Sell && (decimal)numBid >= fxt.numLimitPrice && fxt.numLimitPrice != null) // it is limit order and bid price >= limit sell price.
					{
						// cmd 1 opens a sell at the limit price once the bid is at or above it.
						SubmitOpenOrder((MString)fxt.sProductName, 1, (MDouble)(double)fxt.numSize, (MDouble)(double)(fxt.numLimitPrice.Value), (MInt)0, (fxt.numStopLoss != null) ? (MDouble)(double)fxt.numStopLoss : (MDouble)0, (fxt.numTakeProfit != null) ? (MDouble)(double)fxt.numTakeProfit : (MDouble)0, fxt.sRemark, (fxt.nMagicNumber != null) ? (MInt?)(MInt)fxt.nMagicNumber.Value : null, null, null);
						limitOpenOrderList.Remove(fxt);
						continue;
					}
				}
				if (fxt.bIsStopOrder || fxt.bIsOCOOrder)
				{
					// A buy stop fills when the ask is at or above the stop price, and it opens at
					// the current ask. For example, a stop at 1.1050 with the ask at 1.1052 opens
					// at 1.1052.
					if (fxt.nSide == (int)FXSide.Buy && (decimal)numAsk >= fxt.numStopPrice && fxt.numStopPrice != null) // it is stop order and ask price >= limit buy price.
					{
						SubmitOpenOrder((MString)fxt.sProductName, 0, (MDouble)(double)fxt.numSize, numAsk, 0, (fxt.numStopLoss != null) ? (MDouble)(double)fxt.numStopLoss : (MDouble)0, (fxt.numTakeProfit != null) ? (MDouble)(double)fxt.numTakeProfit : (MDouble)0, fxt.sRemark, (fxt.nMagicNumber != null) ? (MInt?)(MInt)fxt.nMagicNumber.Value : null, null, null);
						limitOpenOrderList.Remove(fxt);
						continue;
					}
					else if (fxt.nSide == (int)FXSide.Sell && (decimal)numBid <= fxt.numStopPrice && fxt.numStopPrice != null) // it is stop order and bid price <= limit sell price.
					{
						// A sell stop fills when the bid falls to or below the stop price, and it
						// opens at the current bid.
						SubmitOpenOrder((MString)fxt.sProductName, 1, (MDouble)(double)fxt.numSize, numBid, 0, (fxt.numStopLoss != null) ? (MDouble)(double)fxt.numStopLoss : (MDouble)0, (fxt.numTakeProfit != null) ? (MDouble)(double)fxt.numTakeProfit : (MDouble)0, fxt.sRemark, (fxt.nMagicNumber != null) ? (MInt?)(MInt)fxt.nMagicNumber.Value : null, null, null);
						limitOpenOrderList.Remove(fxt);
						continue;
					}
				}
			}
		}

		// backtest so there is no separate SLTP order, you could close them by true value.
		/// <summary>
		/// Closes the open orders whose stop loss or take profit is reached by the current quote.
		/// </summary>
		void CheckAllOrderSLTP()
		{
			// The loop iterates over a copy because SubmitCloseOrder removes fully closed
			// positions from openOrderFXList.
			List<GalvoFen> openOrderFXListCopy = new List<GalvoFen>(openOrderFXList);
			foreach (GalvoFen fxt in openOrderFXListCopy)
			{
				if (fxt.bIsSLTPOrder == true)
				{
					bool Condition = false;

					// A buy position is valued at the bid. It is closed when the bid is at or
					// below its stop loss, or at or above its take profit. For example, with a
					// stop loss of 1.0950 and a take profit of 1.1100, a bid of 1.0948 triggers
					// the close.
					if (fxt.nSide == (int)FXSide.Buy)
					{
						if (fxt.numStopLoss != null && fxt.numStopLoss >= (decimal)numBid && fxt.numStopLoss != null
							||
							(fxt.numTakeProfit != null && fxt.numTakeProfit <= (decimal)numBid && fxt.numTakeProfit != null))
						{
							Condition = true;
						}
					}
					else
					{
						// A sell position is valued at the ask, so the comparisons are mirrored:
						// the stop loss is hit when the ask rises to it, and the take profit when
						// the ask falls to it.
						if (fxt.numStopLoss != null && fxt.numStopLoss <= (decimal)numAsk && fxt.numStopLoss != null
							||
							(fxt.numTakeProfit != null && fxt.numTakeProfit >= (decimal)numAsk && fxt.numTakeProfit != null))
						{
							Condition = true;
						}
					}

					if (Condition == true)
					{
						// Closes the whole outstanding size at the quote the position is valued
						// at.
						this.SubmitCloseOrder((MInt)fxt.nTicket, (MDouble)(double)fxt.numOutstandingSize, (fxt.nSide == (int)FXSide.Buy) ? numBid : numAsk, (MInt)0, null);
					}
				}
			}
		}

		/// <summary>
		/// Places an order in the simulation and returns its ticket, or -1 with _LastError set.
		/// cmd 0/1 opens a buy/sell position at once, at price or, when price is 0, at the current
		/// ask/bid, and charges the commission of its lots; 2/3 place a buy/sell limit and 4/5 a
		/// buy/sell stop at price; 6/7 place a buy/sell OCO order whose limit leg is takeprofit and
		/// stop leg stoploss. CheckAllLimitOrder fills the pending kinds. A stop loss or take profit
		/// of 0 means none. Every order takes the next order and ticket numbers, which therefore stay
		/// equal, so a position is found by either.
		/// </summary>
		public override MInt SubmitOpenOrder(MString product, MInt cmd, MDouble volume, MDouble price, MInt slippage, MDouble stoploss, MDouble takeprofit, MString? comment, MInt? magic, MDateTime? expiration, MColor? arrowcolor)
		{
			int nCmd = cmd.csInt;
			// A cmd outside 0 to 7 is rejected with error code 3, and no counter is consumed.
			if (nCmd < 0 || nCmd > 7)
			{
				_LastError = 3;
				return -1;
			}
			if (volume.csDouble <= 0)
			{
				_LastError = ERR_INVALID_TRADE_VOLUME;
				return -1;
			}

			int nOrder;
			// Both counters are advanced under separate locks. SubmitCloseOrder advances them too,
			// so each close also uses up one order number and one ticket.
			lock (orderNumberLock)
			{
				nOrder = nOrderNumber++;
			}
			int nNewTicket;
			lock (ticketNumberLock)
			{
				nNewTicket = nTicketNumber++;
			}

			DateTime dtNow = GetServerTimeNow().csDatetime;
			decimal numLots = (decimal)volume.csDouble;
			GalvoFen order = new GalvoFen();
			order.sProductName = product.csString;
			order.nOrder = nOrder;
			order.nTicket = nNewTicket;
			order.nMagicNumber = magic.HasValue ? magic.Value.csInt : 0;
			// Even commands (0, 2, 4, 6) are buys and odd ones are sells.
			order.nSide = nCmd % 2 == 0 ? (int)FXSide.Buy : (int)FXSide.Sell;
			order.nOrderType = nCmd;
			order.numSize = numLots;
			order.numOutstandingSize = numLots;
			order.nMarketCode = productParam.nMarketCode.Value;
			order.nDecimal = productParam.nDecimal.Value;
			order.nUnitContractSize = productParam.nContractSize.Value;
			order.dtCreate = dtNow;
			order.dtCreateTrade = dtNow;
			order.sRemark = comment.HasValue ? comment.Value.csString : null;

			if (nCmd <= 1)
			{
				// A price of 0 means the current quote. For example, cmd 1 with price 0 opens at
				// numBid.
				decimal numOpenPrice = price.csDouble != 0 ? (decimal)price.csDouble : (decimal)(nCmd == 0 ? numAsk : numBid).csDouble;
				order.nOpenOrder = nOrder;
				order.numPrice = numOpenPrice;
				order.numOpenPrice = numOpenPrice;
				order.numOpenSize = numLots;
				order.dtProcessed = dtNow;
				order.dtOpenProcessedTrade = dtNow;
				order.bIsOutstandingOrder = true;
				order.numStopLoss = stoploss.csDouble != 0 ? (decimal?)stoploss.csDouble : null;
				order.numTakeProfit = takeprofit.csDouble != 0 ? (decimal?)takeprofit.csDouble : null;
				// This flag is what makes CheckAllOrderSLTP watch the position.
				order.bIsSLTPOrder = order.numStopLoss != null || order.numTakeProfit != null;
				// Commission on the full size is taken from the balance at open. SubmitCloseOrder
				// charges commission again on each closed part.
				order.numCommission = FXCalcWorker.GetBacktestCommission(numCommissionPerLot.Value, numLots, productParam.nMarketCode.Value);
				numAcctBalance -= order.numCommission;
				openOrderFXList.Add(order);
				RefreshFPL();
				_LastError = ERR_NO_ERROR;
				return nOrder;
			}

			if (nCmd <= 5)
			{
				// Commands 2 and 3 are limit orders, and 4 and 5 are stop orders.
				order.bIsLimitOrder = nCmd <= 3;
				order.bIsStopOrder = nCmd >= 4;
				order.numPrice = (decimal)price.csDouble;
				if (order.bIsLimitOrder)
					order.numLimitPrice = (decimal)price.csDouble;
				else
					order.numStopPrice = (decimal)price.csDouble;
				order.numStopLoss = stoploss.csDouble != 0 ? (decimal?)stoploss.csDouble : null;
				order.numTakeProfit = takeprofit.csDouble != 0 ? (decimal?)takeprofit.csDouble : null;
			}
			else
			{
				// For an OCO order, takeprofit and stoploss become the two trigger prices, so the
				// position opened on a fill gets no stop loss or take profit from this method.
				order.bIsOCOOrder = true;
				order.numLimitPrice = (decimal)takeprofit.csDouble;
				order.numStopPrice = (decimal)stoploss.csDouble;
			}
			// An expiration at or before the Unix epoch is treated as none, so the order stays
			// pending until it fills or is cancelled.
			order.dtExpiration = expiration.HasValue && expiration.Value.csDatetime > new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) ? (DateTime?)expiration.Value.csDatetime : null;
			lock (limitOpenOrderList)
			{
				limitOpenOrderList.Add(order);
			}
			_LastError = ERR_NO_ERROR;
			return nNewTicket;
		}

		/// <summary>
		/// Commands 0 to 5 take the shorter overload as they are; 6 and 7 (OCO) take limitprice and
		/// stopprice as their two legs.
		/// </summary>
		public override MInt SubmitOpenOrder(MString product, MInt cmd, MDouble volume, MDouble price, MInt slippage, MDouble stoploss, MDouble takeprofit, MString? comment, MInt? magic, MDateTime? expiration, MColor? arrowcolor, MDouble limitprice, MDouble stopprice)
		{
			// stopprice is passed in the stoploss slot and limitprice in the takeprofit slot,
			// which the shorter overload maps to the stop and limit legs.
			if (cmd.csInt == 6 || cmd.csInt == 7)
				return SubmitOpenOrder(product, cmd, volume, price, slippage, stopprice, limitprice, comment, magic, expiration, arrowcolor);
			return SubmitOpenOrder(product, cmd, volume, price, slippage, stoploss, takeprofit, comment, magic, expiration, arrowcolor);
		}

		public override MBool SubmitChangeOrder(MInt ticket, MDouble price, MDouble stoploss, MDouble takeprofit, MDateTime expiration, MColor? arrowcolor)
		{
			// price is used as both the limit and the stop price. For a pending order, its own
			// type flags decide which of these applies, and cmd is not read by the longer
			// overload.
			return SubmitChangeOrder(ticket, price, stoploss, takeprofit, expiration, arrowcolor, price, price, 0);
		}

		/// <summary>
		/// Changes an open position's stop loss and take profit (0 removes one), or a pending
		/// order's prices, stop loss, take profit and expiry: a limit order takes limitprice, a stop
		/// order stopprice and an OCO order both as its legs. An unknown ticket gives false and
		/// error 4108.
		/// </summary>
		public override MBool SubmitChangeOrder(MInt ticket, MDouble price, MDouble stoploss, MDouble takeprofit, MDateTime? expiration, MColor? arrowcolor, MDouble limitprice, MDouble stopprice, MInt cmd)
		{
			decimal? numStopLoss = stoploss.csDouble != 0 ? (decimal?)stoploss.csDouble : null;
			decimal? numTakeProfit = takeprofit.csDouble != 0 ? (decimal?)takeprofit.csDouble : null;
			// Open positions are searched first. For a position, only the stop loss and take
			// profit change, and the price arguments are ignored.
			foreach (GalvoFen fxt in openOrderFXList)
			{
				if (fxt.nTicket == ticket.csInt)
				{
					fxt.numStopLoss = numStopLoss;
					fxt.numTakeProfit = numTakeProfit;
					fxt.bIsSLTPOrder = numStopLoss != null || numTakeProfit != null;
					_LastError = 0;
					return true;
				}
			}
			lock (limitOpenOrderList)
			{
				foreach (GalvoFen fxt in limitOpenOrderList)
				{
					if (fxt.nTicket == ticket.csInt)
					{
						if (fxt.bIsLimitOrder || fxt.bIsOCOOrder)
							fxt.numLimitPrice = (decimal)limitprice.csDouble;
						if (fxt.bIsStopOrder || fxt.bIsOCOOrder)
							fxt.numStopPrice = (decimal)stopprice.csDouble;
						// An OCO order keeps its stop loss and take profit as they are, since its
						// two legs are set through the prices above.
						if (!fxt.bIsOCOOrder)
						{
							fxt.numStopLoss = numStopLoss;
							fxt.numTakeProfit = numTakeProfit;
						}
						fxt.dtExpiration = expiration.HasValue && expiration.Value.csDatetime > new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) ? (DateTime?)expiration.Value.csDatetime : null;
						_LastError = 0;
						return true;
					}
				}
			}
			// 4108 is the error set for a ticket found in neither list.
			_LastError = 4108;
			return false;
		}

		/// <summary>
		/// Closes every open position whose magic number is magic, or every one when magic is 0,
		/// at the current bid (buy) or ask (sell). It returns false if any close failed.
		/// </summary>
		public MBool OrderCloseAll(MInt magic, MColor? arrowcolor = null)
		{
			bool bAllClosed = true;
			// The loop iterates over a copy because each close can remove the position from
			// openOrderFXList.
			foreach (GalvoFen fxt in new List<GalvoFen>(openOrderFXList))
			{
				// A magic of 0 matches every position.
				if (magic.csInt != 0 && fxt.nMagicNumber != magic.csInt)
					continue;
				if (!SubmitCloseOrder((MInt)fxt.nTicket, (MDouble)(double)fxt.numOutstandingSize, (fxt.nSide == (int)FXSide.Buy) ? numBid : numAsk, (MInt)0, arrowcolor))
					bAllClosed = false;
			}
			return bAllClosed;
		}

		/// <summary>
		/// Closes lots of the position with this ticket. An unknown ticket gives error 2, and lots
		/// larger than the outstanding size give error 4109. On success it returns true and clears
		/// the error.
		/// </summary>
		public override MBool SubmitCloseOrder(MInt ticket, MDouble lots, MDouble price, MInt slippage, MColor? arrowcolor)
		{
			GalvoFen openTrade = null;
			foreach (GalvoFen fxt in openOrderFXList)
			{
				if ((MInt)fxt.nTicket == ticket)
				{
					openTrade = fxt;
					break;
				}
			}
			if (openTrade == null)
			{
				_LastError = 2;
				return false;
			}

			if ((decimal)lots > openTrade.numOutstandingSize)
			{
				_LastError = 4109;
				return false;
			}

			// A close of the full outstanding size removes the position. A smaller one only
			// shrinks it: for example, closing 0.4 of 1.0 lots leaves 0.6 open.
			if ((decimal)lots == openTrade.numOutstandingSize)
			{
				openOrderFXList.Remove(openTrade);

				openTrade.bIsOutstandingOrder = false;
				openTrade.bIsClosed = true;
			}
			else
			{
				openTrade.numOutstandingSize = openTrade.numOutstandingSize - (decimal)lots;
			}

			int nOrder;
			lock (orderNumberLock)
			{
				nOrder = nOrderNumber++;
			}

			int nNewTicket;
			lock (ticketNumberLock)
			{
				nNewTicket = nTicketNumber++;
			}

			// close order.
			decimal numPrice = (decimal)openTrade.numOpenPrice;

			// Profit and loss are computed at the current bid or ask. The price argument is only
			// recorded on the close entry and in the evaluator trade.
			decimal numClosePrice = (openTrade.nSide == (int)FXSide.Buy) ? (decimal)numBid : (decimal)numAsk;

			decimal numPL = FXCalcWorker.GetBacktestPL(numPrice, numClosePrice, productParam.nMarketCode.Value, productParam.nContractSize.Value, (decimal)lots, openTrade.nSide, GetServerTimeNow().csDatetime.Ticks, branchCurrency, (int)nBacktestPLCalculationType);
			GalvoFen closeTrade = new GalvoFen();
			closeTrade.nOrder = nOrder;
			// nOpenOrder links the close entry back to the order number of the position it closed.
			closeTrade.nOpenOrder = openTrade.nOrder;
			closeTrade.dtCreate = this.GetServerTimeNow().csDatetime;
			closeTrade.dtCreateTrade = this.GetServerTimeNow().csDatetime;
			closeTrade.dtOpenProcessedTrade = this.GetServerTimeNow().csDatetime;
			closeTrade.dtProcessed = this.GetServerTimeNow().csDatetime;
			closeTrade.nOrderType = openTrade.nOrderType;
			closeTrade.nOrderStatusType = openTrade.nOrderStatusType;
			closeTrade.sProductName = openTrade.sProductName;
			closeTrade.nSide = openTrade.nSide;
			closeTrade.numSize = (decimal)lots;
			closeTrade.numPrice = (decimal)price;
			closeTrade.numOpenPrice = openTrade.numOpenPrice;
			closeTrade.numPL = numPL;
			closeTrade.bIsOutstandingOrder = false;
			closeTrade.bIsClosed = true;
			closeTrade.bIsLimitOrder = false;
			closeTrade.bIsLimitSettle = false;
			closeTrade.bIsSLTPOrder = openTrade.bIsSLTPOrder;

			closeOrderFXList.Add(closeTrade);

			decimal numCommission = FXCalcWorker.GetBacktestCommission(numCommissionPerLot.Value, (decimal)lots, productParam.nMarketCode.Value);
			// The balance gets the profit or loss minus the commission on the closed lots, while
			// numAcctPL accumulates the gross profit or loss only.
			numAcctBalance += numPL - numCommission;
			numAcctPL += numPL;
			RefreshFPL();

			// The commission given to the evaluator is the close commission doubled, standing for
			// both sides of the trade. The last argument is equity, the balance plus the floating
			// profit and loss refreshed just above.
			PortfolioEvaluator.Trade evalTrade = new PortfolioEvaluator.Trade(openTrade.sProductName, openTrade.nOpenOrder.Value, nOrder, openTrade.nTicket, nNewTicket, "", sClientCode, nBranchCode, openTrade.dtCreate, GetServerTimeNow().csDatetime, (decimal)openTrade.numOpenPrice, (decimal)price, openTrade.nSide, (decimal)lots, numCommission * 2, numPL, numAcctBalance.Value + numAcctFPL.Value);
			// Each close of the same position gets its own key through a counter suffix. For
			// example, two partial closes of ticket 7 are stored as "7(0)" and "7(1)".
			int count = 0;
			while (tradeMap.ContainsKey(openTrade.nTicket.ToString() + "(" + count + ")"))
			{
				count++;
			}
			tradeMap.Add(openTrade.nTicket.ToString() + "(" + count + ")", evalTrade);

			_LastError = 0;
			return true;
		}

		public override MBool SubmitCloseOrder(MInt ticket, MDouble lots, MDouble price, MInt slippage, MColor? arrowcolor, MString? comment)
		{
			// The comment argument is ignored, and the call behaves like the overload without it.
			return SubmitCloseOrder(ticket, lots, price, slippage, arrowcolor);
		}

		public override MBool OrderCloseBy_NotSupport(MInt ticket, MInt opposite, MColor? arrowcolor)
		{
			throw new NotImplementedException("OrderCloseBy_NotSupport function is not supported in backtest");
		}

		public override MBool SubmitCancelOrder(MInt ticket, MColor? arrowcolor)
		{
			GalvoFen cancelTrade = null;

			lock (limitOpenOrderList)
			{
				foreach (GalvoFen fxt in limitOpenOrderList)
				{
					if ((MInt)fxt.nTicket == ticket)
					{
						cancelTrade = fxt;
						break;
					}
				}

				if (cancelTrade == null)
				{
					_LastError = 4108;
					return false;
				}

				limitOpenOrderList.Remove(cancelTrade);
			}
			_LastError = 0;
			return true;
		}

		/// <summary>
		/// Option orders are not simulated, and this call always throws.
		/// </summary>
		public override MInt OptionOrderSend(MString symbol, MInt optionType, MInt cmd, MDouble volume, MDouble strike, MInt tenor)
		{
			throw new NotImplementedException("OptionOrderSend function is not supported in backtest");
		}

		public override MInt OptionOrderClose(MInt ticket, MDouble volume)
		{
			throw new NotImplementedException("OptionOrderClose function is not supported in backtest");
		}

		

		public override void HideTestStudy(MBool hide)
		{
			throw new NotImplementedException("HideTestIndicators function is not supported in backtest");
		}

		/// <summary>
		/// The period reported is the interval of the historical bars being replayed.
		/// </summary>
		public override MInt GetPeriod()
		{
			return this.nHistoricalTimeInterval;
		}

		public override MBool ReloadCachedQuote()
		{
			throw new NotImplementedException("ReloadCachedQuote function is not supported in backtest");
		}

		/// <summary>
		/// Returns the symbol itself as the product description.
		/// </summary>
		public override MString GetProductDesc()
		{
			return (MString)this._symbol;
		}

		public override MInt GetExecutorBarsCount()
		{
			throw new NotImplementedException("GetExecutorBarsCount function is not supported in backtest");
		}

		public override MString GetExecutorAlgoName()
		{
			throw new NotImplementedException("GetExecutorAlgoName function is not supported in backtest");
		}

		public override MInt GetExecutorByStudy(MString name)
		{
			throw new NotImplementedException("GetExecutorByStudy function is not supported in backtest");
		}

		public override MInt GetExecutorFirstVisibleBar()
		{
			throw new NotImplementedException("GetExecutorFirstVisibleBar function is not supported in backtest");
		}

		public override MInt GetExecutorHandle(MString symbol, MInt timeframe)
		{
			throw new NotImplementedException("GetExecutorHandle function is not supported in backtest");
		}

		public override MBool IsExecutorVisible(MInt index)
		{
			throw new NotImplementedException("IsExecutorVisible function is not supported in backtest");
		}

		public override MInt WindowOnDropped_NotSupport()
		{
			throw new NotImplementedException("WindowOnDropped_NotSupport function is not supported in backtest");
		}

		public override MDouble GetExecutorMaxPrice(MInt? index)
		{
			throw new NotImplementedException("GetExecutorMaxPrice function is not supported in backtest");
		}

		public override MDouble GetExecutorMinPrice(MInt? index)
		{
			throw new NotImplementedException("GetExecutorMinPrice function is not supported in backtest");
		}

		public override MDouble WindowPriceOnDropped_NotSupport()
		{
			throw new NotImplementedException("WindowPriceOnDropped_NotSupport function is not supported in backtest");
		}

		public override void RefreshExecutor()
		{
			throw new NotImplementedException("RefreshExecutor function is not supported in backtest");
		}

		public override MBool SnapshotExecutor(MString filename, MInt size_x, MInt size_y, MInt? start_bar, MInt? chart_scale, MInt? chart_mode)
		{
			throw new NotImplementedException("SnapshotExecutor function is not supported in backtest");
		}

		public override MDateTime WindowTimeOnDropped_NotSupport()
		{
			throw new NotImplementedException("WindowTimeOnDropped_NotSupport function is not supported in backtest");
		}

		public override MInt GetExecutorStudyCount()
		{
			throw new NotImplementedException("GetExecutorStudyCount function is not supported in backtest");
		}

		public override MInt WindowXOnDropped_NotSupport()
		{
			throw new NotImplementedException("WindowXOnDropped_NotSupport function is not supported in backtest");
		}

		public override MInt WindowYOnDropped_NotSupport()
		{
			throw new NotImplementedException("WindowYOnDropped_NotSupport function is not supported in backtest");
		}



		#region Study cache key

		/// <summary>
		/// Identifies a study request by value, through its product, period, study type and ordered
		/// parameter list, so equal requests can share a hash-based entry.
		/// </summary>
		class AlgoTradeStudyKey
		{
			public string sProduct { get; private set; }
			public int nPeriod { get; private set; }
			public AlgoTradeStudy studyType { get; private set; }
			public List<KeyValuePair<string, object>> listParameter { get; private set; }

			public AlgoTradeStudyKey(string sProduct, int nPeriod, AlgoTradeStudy studyType, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> listParameter)
			{
				this.sProduct = sProduct;
				this.nPeriod = nPeriod;
				this.studyType = studyType;
				this.listParameter = listParameter;
			}

			public override int GetHashCode()
			{
				// XOR-combining the parts keeps equal keys on equal hashes. Parameter values must
				// be non-null, because their hash codes are read here and in Equals.
				int hashCode = (sProduct.GetHashCode() ^ nPeriod.GetHashCode() ^ studyType.GetHashCode());
				for (int i = 0; i < listParameter.Count; i++)
				{
					hashCode = hashCode ^ listParameter[i].Key.GetHashCode() ^ listParameter[i].Value.GetHashCode();
				}
				return hashCode;
			}

			public override bool Equals(object obj)
			{
				bool result = false;

				// obj must be non-null, since its type is read directly.
				if (this.GetType() == obj.GetType())
				{
					AlgoTradeStudyKey k = (AlgoTradeStudyKey)obj;
					if (k.sProduct == this.sProduct && k.nPeriod == this.nPeriod && k.studyType == this.studyType && k.listParameter.Count == this.listParameter.Count)
					{
						// With matching fields and two empty parameter lists, the keys are equal
						// without looping.
						if (this.listParameter.Count == 0)
						{
							return true;
						}

						for (int i = 0; i < listParameter.Count; i++)
						{
							// Parameters are compared position by position, keys by string
							// equality and values only by hash code. A different order or a single
							// mismatch makes the keys unequal.
							if (k.listParameter[i].Key == this.listParameter[i].Key && k.listParameter[i].Value.GetHashCode() == this.listParameter[i].Value.GetHashCode())
							{
								result = true;
							}
							else
							{
								result = false;
								break;
							}
						}
					}
				}
				return result;
			}
		}
		#endregion

		#region AlgoTrade defined studies
		/// <summary>
		/// The study kinds a key can name through studyType.
		/// </summary>
		enum AlgoTradeStudy
		{
			AC,
			AD,
			ADX,
			Alligator,
			AO,
			ATR,
			Bands,
			BandsOnArray,
			BearsPower,
			BullsPower,
			BWMFI,
			CCI,
			CCIOnArray,
			DeMarker,
			Envelopes,
			EnlopesOnArray,
			Force,
			Fractals,
			Gator,
			Ichimoku,
			MA,
			MACD,
			MAOnArray,
			MFI,
			Momentum,
			MomentumOnArray,
			OBV,
			OsMA,
			RecalcIndex,
			RSI,
			RSIOnArray,
			RVI,
			SAR,
			StdDev,
			StdDevOnArray,
			Stochastic,
			WPR,
		};
		#endregion

		#endregion
	}
}
