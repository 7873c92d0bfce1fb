/*
 * Looks up open or closed order consolidations in the FE control manager's shared lists, builds
 * chart tooltip text for market and limit orders, and draws chart arrows at their prices. A caller
 * finds a consolidation by key, formats its tooltip, then passes both to a drawing method. The
 * limit-change path also takes the earlier consolidation, so only prices that moved get arrows.
 * Limit and stop arrows are keyed by the ticket plus a fixed offset, which lets one ticket carry a
 * separate arrow for each price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using belriNo;
using RS = Localization.Localizer;
using AlgoTrade.Helper;
using velveVan;
using velveVan.FEModule;
using AlgoTrade.BaseFunction;
using velveVan.FEModule.ChartModule;
using zalviVo;
using jaldaNia;

namespace AlgoTrade.LiveTrade
{
	public partial class AlgoTradeFunction : AlgoTradeBaseFunction, IFEChartRequestCaller
	{
		#region Private methods
		/// <summary>
		/// Returns the first open-order consolidation whose ticket (nOrderField nonzero) or order
		/// number (nOrderField zero) equals nOrderKey. Returns null when nothing matches or the
		/// list is empty.
		/// </summary>
		FXOrderConsolidate GetSubmittedConsolidate(int nOrderField, long nOrderKey)
		{
			List<FXOrderConsolidate> consolidateList = FEModule.FEControlManager.OpenOrderConsolidateList;

			FXOrderConsolidate submittedConsolidate = null;

			if (nOrderField != 0)
			{
				foreach (FXOrderConsolidate item in consolidateList)
				{
					if (item.nTicket == nOrderKey)
					{
						submittedConsolidate = item;
						break;
					}
				}
			}
			else
			{
				foreach (FXOrderConsolidate item in consolidateList)
				{
					if (item.nOrder == nOrderKey)
					{
						submittedConsolidate = item;
						break;
					}
				}
			}

			return submittedConsolidate;
		}

		/// <summary>
		/// The market-order header comes from a localized format string. The limit-order header is
		/// built here with the key negated, so a key of -42 prints as "#42".
		/// </summary>
		string CreateOpenOrderToolTip(Program.MString product, Program.MInt? magic, Program.MString? comment, FXOrderConsolidate submittedConsolidate, long nOrderKey, bool isLimit)
		{
			StringBuilder builder = new StringBuilder();

			if (!isLimit)
			{
				builder.AppendFormat(RS.T("ArrowOpenToolTip1"), nOrderKey, FXConsolidateOrderHelper.GetsBuySell(submittedConsolidate.nSide.Value),
					submittedConsolidate.nSize, product, DecimalHelper.Round(submittedConsolidate.numOpenPrice, submittedConsolidate.nDecimal.Value));
				// Empty strings replace a missing comment or magic, so the line keeps its "comment
				// (magic)" shape; with both missing it reads " ()".
				builder.AppendFormat("\n{0} ({1})\n", comment == null ? "" : comment.Value.csString, magic == null ? "" : magic.Value.ToString());
			}
			else
			{
				builder.AppendFormat("#{0} {1} {2} {3} {4}\n", -nOrderKey, FXConsolidateOrderHelper.GetsBuySell(submittedConsolidate.nSide.Value), RS.T("Limit"),
					submittedConsolidate.nSize, product);

				bool hasLimitPrice = submittedConsolidate.numLimitPrice != null;
				bool hasStopPrice = submittedConsolidate.numStopPrice != null;

				if (hasLimitPrice)
				{
					builder.AppendFormat("{0}: {1}", RS.T("Limit Price"), DecimalHelper.Round(submittedConsolidate.numLimitPrice, submittedConsolidate.nDecimal.Value));
				}

				// ", " is written only when both prices exist, and the price line ends with a
				// newline either way. With neither price the line is a bare "\n"; with only a
				// limit price it reads "Limit Price: x\n".
				if (hasStopPrice)
				{
					if (hasLimitPrice)
					{
						builder.Append(", ");
					}

					builder.AppendFormat("{0}: {1}\n", RS.T("Stop Price"), DecimalHelper.Round(submittedConsolidate.numStopPrice, submittedConsolidate.nDecimal.Value));
				}
				else
				{
					builder.Append("\n");
				}

				builder.AppendFormat("{0} ({1})\n", comment == null ? "" : comment.Value.csString, magic == null ? "" : magic.Value.ToString());
			}

			return builder.ToString();
		}

		/// <summary>
		/// Market orders get one arrow at the open price. Limit orders get up to two arrows, one
		/// for the limit price and one for the stop price, all sharing the same tooltip and
		/// creation time.
		/// </summary>
		void DrawArrowForOpenOrders(Program.MString name, Program.MString product, Program.MColor arrowColor, FXOrderConsolidate submittedConsolidate, string sToolTip, bool isLimit)
		{
			if (!isLimit)
			{
				long nKeyId;

				// When IsSameDirection is true the arrow is keyed by nOpenOrder; otherwise it is
				// keyed by the ticket.
				if (IsSameDirection(submittedConsolidate))
				{
					nKeyId = submittedConsolidate.nOpenOrder.Value;
				}
				else
				{
					nKeyId = submittedConsolidate.nTicket.Value;
				}

				double nPositionValue = Convert.ToDouble(submittedConsolidate.numOpenPrice);

				DrawArrow(name, product, nKeyId, new Program.MDouble(nPositionValue), arrowColor, sToolTip, submittedConsolidate.dtCreate.Value, true);
				return;
			}

			bool hasLimitPrice = submittedConsolidate.numLimitPrice != null;
			bool hasStopPrice = submittedConsolidate.numStopPrice != null;

			// Offsets keep the two arrows apart: ticket 7 gives key 100000007 for the limit arrow
			// and 500000007 for the stop arrow. Both are drawn when both prices are set.
			if (hasLimitPrice)
			{
				DrawArrow(name, product, submittedConsolidate.nTicket.Value + 100000000L,
					new Program.MDouble(Convert.ToDouble(submittedConsolidate.numLimitPrice)),
					arrowColor, sToolTip, submittedConsolidate.dtCreate.Value, true);
			}

			if (hasStopPrice)
			{
				DrawArrow(name, product, submittedConsolidate.nTicket.Value + 500000000L,
					new Program.MDouble(Convert.ToDouble(submittedConsolidate.numStopPrice)),
					arrowColor, sToolTip, submittedConsolidate.dtCreate.Value, true);
			}
		}

		/// <summary>
		/// Builds the tooltip for a changed limit order. The "Type" line is added only when
		/// GetExpiryTypeDesc returns non-null.
		/// </summary>
		string CreateLimitChangeOrderToolTip(Program.MString product, FXOrderConsolidate submittedConsolidate, int nExpiryTypeKey, long nOrderKey)
		{
			StringBuilder sToolTip;
			bool hasLimitPrice;
			string sExpiryType;
			bool hasStopPrice;

			sToolTip = new StringBuilder();

			decimal? numLimitPrice = submittedConsolidate.numLimitPrice;
			hasLimitPrice = numLimitPrice != null;

			decimal? numStopPrice = submittedConsolidate.numStopPrice;
			hasStopPrice = numStopPrice != null;

			sExpiryType = AlgoTradeHelper.GetExpiryTypeDesc(nExpiryTypeKey);

			sToolTip.AppendFormat("#{0} {1} {2} {3} {4}\n", -nOrderKey, FXConsolidateOrderHelper.GetsBuySell(submittedConsolidate.nSide.Value), RS.T("Limit"),
				submittedConsolidate.nSize, product);

			if (hasLimitPrice)
			{
				sToolTip.AppendFormat("{0}: {1}", RS.T("Limit Price"), DecimalHelper.Round(submittedConsolidate.numLimitPrice, submittedConsolidate.nDecimal.Value));
			}

			if (hasStopPrice)
			{
				if (hasLimitPrice)
				{
					sToolTip.Append(", ");
				}

				sToolTip.AppendFormat("{0}: {1}\n", RS.T("Stop Price"), DecimalHelper.Round(submittedConsolidate.numStopPrice, submittedConsolidate.nDecimal.Value));
			}
			else
			{
				sToolTip.Append("\n");
			}

			if (sExpiryType != null)
			{
				sToolTip.AppendFormat("{0}: {1}\n", RS.T("Type"), sExpiryType);
			}

			return sToolTip.ToString();
		}

		/// <summary>
		/// Draws an arrow only for a price that is present on the submitted order and differs from
		/// the original. An unchanged or removed price draws nothing. It uses the same key offsets
		/// as DrawArrowForOpenOrders, so the keys match arrows drawn there for the same ticket.
		/// </summary>
		void DrawArrowForLimitOpenChange(Program.MString name, Program.MString product, Program.MColor arrowColor, FXOrderConsolidate originalConsolidate, FXOrderConsolidate submittedConsolidate, string sToolTip)
		{
			if (submittedConsolidate.numLimitPrice != null)
			{
				// Nullable inequality is true when the original price was null, so a newly added
				// limit price gets an arrow.
				if (submittedConsolidate.numLimitPrice != originalConsolidate.numLimitPrice)
				{
					DrawArrow(name, product, submittedConsolidate.nTicket.Value + 100000000L,
						new Program.MDouble(Convert.ToDouble(submittedConsolidate.numLimitPrice)),
						arrowColor, sToolTip, submittedConsolidate.dtCreate.Value, true);
				}
			}

			if (submittedConsolidate.numStopPrice != null)
			{
				if (submittedConsolidate.numStopPrice != originalConsolidate.numStopPrice)
				{
					DrawArrow(name, product, submittedConsolidate.nTicket.Value + 500000000L,
						new Program.MDouble(Convert.ToDouble(submittedConsolidate.numStopPrice)),
						arrowColor, sToolTip, submittedConsolidate.dtCreate.Value, true);
				}
			}
		}

		/// <summary>
		/// Same lookup as GetSubmittedConsolidate, but over the closed-order list. It matches the
		/// ticket when nOrderField is nonzero, otherwise the order number, and returns null when
		/// there is no match.
		/// </summary>
		FXOrderConsolidateHistorical GetSubmittedCloseConsolidate(int nOrderField, long nOrderKey)
		{
			List<FXOrderConsolidateHistorical> consolidateList = FEModule.FEControlManager.CloseOrderConsolidateList;

			FXOrderConsolidateHistorical submittedConsolidate = null;

			if (nOrderField != 0)
			{
				foreach (FXOrderConsolidateHistorical item in consolidateList)
				{
					if (item.nTicket == nOrderKey)
					{
						submittedConsolidate = item;
						break;
					}
				}
			}
			else
			{
				foreach (FXOrderConsolidateHistorical item in consolidateList)
				{
					if (item.nOrder == nOrderKey)
					{
						submittedConsolidate = item;
						break;
					}
				}
			}

			return submittedConsolidate;
		}
		#endregion
	}
}
