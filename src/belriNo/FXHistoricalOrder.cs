/*
 * Builds one historical FX order row from an NRecord, either as an opening trade (nType 0) or as a
 * settlement (nType 1). The constructor reads the shared columns, derives the trade side, and then
 * calls InitOpenOrder or InitSettleOrder for the type-specific columns. The Get helpers then
 * expose settlement-only values, returning null for open rows, and round prices to the row's own
 * decimal count. Equality and hashing key on nID, with nSettleID as well for equality.
 */
using System;
using System.Collections.Generic;
using teldaRex;
using teldaRex.Rec;
using belriNo.Abstractmodel;


namespace belriNo
{
    public class FXHistoricalOrder : FXOrderModel
    {
        public static readonly String OPEN_OBJECT_NAME = "FXOrderModel";
        public static readonly String SETTLE_OBJECT_NAME = "FXOrderSettle";
 
        public List<object> listNotContainedColumn{get;set;}
        public Nullable<int> nCalcDecimal { get; set; }

        public FXHistoricalOrder(int? nType, NRecord rec)
            : base()
        {
            listNotContainedColumn = new List<object>();
            this.nType = nType;
            dtCreate = rec.GetTimestampValueByTag("dtCreate");
            dtCreateTrade = rec.GetDateValueByTag("dtCreateTrade");
            sClientCode = rec.GetStringValueByTag("sClientCode");
            sAgentCode = rec.GetStringValueByTag("sAgentCode");
            sProductName = rec.GetStringValueByTag("sDescription");
            nMarketCode = rec.GetIntValueByTag("nMarketCode");
            nOpenSide = rec.GetIntValueByTag("nOpenSide");
            // A settlement closes the opposite side of the opening trade, so nType 1 flips 0 and
            // 1; for example, nOpenSide 0 gives nSide 1, while an open row keeps nOpenSide as it
            // is.
            nSide = (nOpenSide == null) ? (Nullable<int>)null : ((nType == 1) ? 1 - nOpenSide : nOpenSide);
            numSize = rec.GetDecimalValueByTag("nSize");
            nTicket = rec.GetIntValueByTag("nTicket");
            numOpenPrice = rec.GetDecimalValueByTag("numOpenPrice");
            nOpenOrder = rec.GetIntValueByTag("nOpenOrder");
            // Rows whose nOpenOrder is missing or zero take the order number from the "nOrder"
            // column instead.
            if (nOpenOrder == null || nOpenOrder == 0)
                nOpenOrder = rec.GetIntValueByTag("nOrder");
            nID = rec.GetLongValueByTag("nID");
            nCalcDecimal = rec.GetIntValueByTag("nDecimal");
            nAgentGroupType = rec.GetIntValueByTag("nAgentGroupType");
            numPremium = rec.GetDecimalValueByTag("numPremium");
            dtOptionExpiry = rec.GetDateValueByTag("dtOptionExpiry");
            numPayoutRate = rec.GetDecimalValueByTag("numPayoutRate");
            numStrikeLevel = rec.GetDecimalValueByTag("numStrikeLevel");
            numSpotPrice = rec.GetDecimalValueByTag("numSpotPrice");
            sExpiryDesc = rec.GetStringValueByTag("sExpiryDesc");
            nOptionStatusType = rec.GetIntValueByTag("nOptionStatusType");
            nOrderType = rec.GetIntValueByTag("nOrderType");
            nOrderStatusType = rec.GetIntValueByTag("nOrderStatusType");
            // Any other nType, null included, throws here, after the shared columns have already
            // been read, so nSourceType and sRefID are never set on that path.
            if (nType == 0)
            {
                InitOpenOrder(rec);
            }
            else if (nType == 1)
            {
                InitSettleOrder(rec);
            }
            else
            {
                throw new Exception("Unrecongronzied Type : " + nType);
            }
           nSourceType = rec.GetIntValueByTag("nSourceType");
            sRefID = rec.GetStringValueByTag("sRefID");
        }


        private void InitOpenOrder(NRecord rec)
        {
            dtOutstanding = rec.GetTimestampValueByTag("dtOutstanding");
            dtOpenTrade = rec.GetDateValueByTag("dtOutstandingTrade");
        }

        /// <summary>
        /// Settlement rows store their settle price in numPrice and their settle order in nOrder,
        /// and the close-side helpers below read those fields.
        /// </summary>
        private void InitSettleOrder(NRecord rec)
        {
            dtOutstanding = rec.GetTimestampValueByTag("dtOutstanding");
            nSettleID = rec.GetIntValueByTag("nSettleID");
            dtExecute = rec.GetTimestampValueByTag("dtExecute");
            dtExecuteTrade = rec.GetDateValueByTag("dtExecuteTrade");
            numPrice = rec.GetDecimalValueByTag("numSettlePrice");
            numPL = rec.GetDecimalValueByTag("numPL");
            nOrder = rec.GetIntValueByTag("nSettleOrder");
        }


        /* Helper Function Only */
         public virtual Nullable<int> GetCloseOrder()
        {
            // Open rows have no closing order, so they report null; settlement rows report the
            // nOrder set from "nSettleOrder".
            return (nType == 0)? (Nullable<int>)null : nOrder;
        }

        public virtual Nullable<DateTime> GetClose()
        {
            return (nType == 0) ? (Nullable<DateTime>)null : dtExecute;
        }

        public virtual Nullable<DateTime> GetCloseTrade()
        {
            return (nType == 0) ? (Nullable<DateTime>)null : dtExecuteTrade;
        }

         /// <summary>
         /// Both numOpenPrice and nCalcDecimal must be set, or .Value throws; for example, 1.234565
         /// with nCalcDecimal 5 rounds to 1.23457, because a midpoint goes away from zero.
         /// </summary>
         public virtual Nullable<decimal> GetOpenPrice()
        {
            return Decimal.Round(numOpenPrice.Value, nCalcDecimal.Value, MidpointRounding.AwayFromZero);
        }

         public virtual Nullable<decimal> GetClosePrice()
         {
             // The numPrice null check lets a settlement without a settle price return null
             // instead of throwing, but nCalcDecimal must still be set.
             return (nType == 0 || numPrice==null) ? (Nullable<decimal>)null : Decimal.Round(numPrice.Value, nCalcDecimal.Value, MidpointRounding.AwayFromZero);
        }

         public virtual Nullable<decimal> GetStrikeLevel()
        {
            return Decimal.Round(numStrikeLevel.Value, nCalcDecimal.Value, MidpointRounding.AwayFromZero);
        }

         public virtual Nullable<decimal> GetSpotPrice()
        {
            return Decimal.Round(numSpotPrice.Value, nCalcDecimal.Value, MidpointRounding.AwayFromZero);
        }

         public virtual Nullable<int> GetSettleID()
         {
             return (nType == 0) ? (Nullable<int>)null : nSettleID;
         }

        public virtual Nullable<decimal> GetPL()
        {
            return (nType == 0) ? (Nullable<decimal>)null : numPL;
        }

        public virtual Nullable<decimal> GetOutstandingSize()
        {
            // The inverse of the close helpers: only rows with nType other than 1 report a size.
            return (nType == 1) ? (Nullable<decimal>)null : numSize;
        }

        /* Helper Function Only */

        public override bool Equals(Object obj)
        {
            if (obj is FXHistoricalOrder)
            {
                // The local nID holds the other object's ID and is compared with this object's
                // own; Nullable equality treats two nulls as equal.
                Nullable<Int64> nID = ((FXHistoricalOrder)obj).nID;   // common
                if (nID.Equals(base.nID))
                {
                    // Rows with the same nID are told apart by settlement ID, so an open row,
                    // whose nSettleID is not read, matches only rows whose nSettleID is also null.
                    Nullable<int> nSettleID = ((FXHistoricalOrder)obj).nSettleID;  
                    return nSettleID.Equals(base.nSettleID);
                }
                return false; 
            }
            return false;
        }


        #region test

        public override string ToString()
        {
            return "Type:" + ((nType == 0) ? "Open" : "Settle") + " FXO:"
                             + nID + " M:" + nMarketCode
                             + ((nSide == 0) ? "Buy" : "Sell") +
                             ((nType == 0) ? string.Empty : " $: " + numPrice);
        }
        #endregion 

        public override int GetHashCode()
        {

            // Uses nID alone, which stays consistent with Equals because equal rows always share
            // nID.
            return (int)nID;
        }







    }
}
