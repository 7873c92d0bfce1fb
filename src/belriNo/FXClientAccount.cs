/*
 * Exposes the account amounts held by the inherited model as decimals rounded to the account's
 * calculation precision. Most getters read one field inherited from FXClientAccountModel, return
 * zero when it is null, and otherwise round it to nCalcDecimal places with midpoints moved away
 * from zero. GetOptionFloatingPL and GetShortBinaryPayoutFloatingPL instead add two fields, count
 * a null one as zero, and round the sum once. The getters only read inherited state, so they can
 * be called in any order, and each result reflects whatever the base model holds at that moment.
 */
using System;

using teldaRex.Rec;
using belriNo.Abstractmodel;
namespace belriNo
{
    public class FXClientAccount : FXClientAccountModel
    {

        /// <summary>
        /// The record goes unchanged to the base model, and this class keeps no state of its own.
        /// </summary>
        public FXClientAccount(NRecord rec) : base(rec)
        {
        }

        // ---------------------------------------------------------------------------------- //
        // Module  : Account
        // ---------------------------------------------------------------------------------- //    

        public virtual decimal GetCommission()
        {
            // The cast only runs once the field is known to hold a value, so a missing commission
            // comes back as zero instead of failing.
            if (numCommission != null)
            {
                decimal prep = (decimal)numCommission;
                // Rounding rule shared by every getter: with nCalcDecimal 2, 2.345 becomes 2.35
                // and -2.345 becomes -2.35, where the default banker's rounding would give 2.34.
                // Math.Round throws ArgumentOutOfRangeException for a place count below 0 or above
                // 28, so nCalcDecimal must stay within that range.
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            // The zero default is returned without rounding, which is the same as 0 at any
            // precision.
            return new Decimal(0);

        }

        public virtual decimal GetInterest()
        {
            if (numInterest != null)
            {
                decimal prep = (decimal)numInterest;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }

        /// <summary>
        /// Same null-as-zero and rounding rule as GetCommission, applied to numPL.
        /// </summary>
        public virtual decimal GetPL()
        {
            if (numPL != null)
            {
                decimal prep = (decimal)numPL;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }

        public virtual decimal GetBalance()
        {
            if (numBalance != null)
            {
                decimal prep = (decimal)numBalance;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }


        public virtual decimal GetStorageAdjustment()
        {
            if (numStorageAdjustment != null)
            {
                decimal prep = (decimal)numStorageAdjustment;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }

        public virtual decimal GetAgentCommission()
        {
            if (numAgentCommission != null)
            {
                decimal prep = (decimal)numAgentCommission;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }

        public virtual decimal GetMarginDeposit()
        {
            if (numMarginDeposit != null)
            {
                decimal prep = (decimal)numMarginDeposit;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }


        public virtual decimal GetMarginWithdrawal()
        {
            if (numMarginWithdrawal != null)
            {
                decimal prep = (decimal)numMarginWithdrawal;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }

        public virtual decimal GetBOE()
        {
            if (numBOE != null)
            {
                decimal prep = (decimal)numBOE;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }
          
            return new Decimal(0);
                
        }



        public virtual decimal GetDividend()
        {
            if (numDividend != null)
            {
                decimal prep = (decimal)numDividend;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }

        public virtual decimal GetPerformanceFees()
        {
            if (numPerformanceFees != null)
            {
                decimal prep = (decimal)numPerformanceFees;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }


        public virtual decimal GetLockAmount()
        {
            if (numLockAmount != null)
            {
                decimal prep = (decimal)numLockAmount;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }


        /// <summary>
        /// Reads numOptPremium, the only premium field this class reads.
        /// </summary>
        public virtual decimal GetLongOptionPremium()
        {
            if (numOptPremium != null)
            {
                decimal prep = (decimal)numOptPremium;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }


        /// <summary>
        /// Adds the long and short option floating P/L and rounds the total once. Rounding after
        /// the sum can differ from adding rounded parts: at 2 places, 1.005 + 1.005 gives 2.01,
        /// while rounding each part first gives 1.01 + 1.01 = 2.02.
        /// </summary>
        public virtual decimal GetOptionFloatingPL()
        {
            // A null side counts as zero, so one missing value still gives the other side's P/L
            // instead of zero overall.
            decimal opPL = numOptLongFloatingPL == null ? new decimal(0) : (decimal)numOptLongFloatingPL;
            opPL += numOptShortFloatingPL == null ? new decimal(0) : (decimal)numOptShortFloatingPL;

            return Math.Round(opPL, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
        }

        public virtual decimal GetLongOptionFloatingPL()
        {
            if (numOptLongFloatingPL != null)
            {
                decimal prep = (decimal)numOptLongFloatingPL;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }


        public virtual decimal GetShortBinaryPayout()
        {
            if (numOptShortBinaryPayout != null)
            {
                decimal prep = (decimal)numOptShortBinaryPayout;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }


        /// <summary>
        /// Combines the short binary payout with the short binary floating P/L under the same
        /// round-once rule as GetOptionFloatingPL. Its result can therefore differ by a unit in the
        /// last place from GetShortBinaryPayout plus a separately rounded floating part.
        /// </summary>
        public virtual decimal GetShortBinaryPayoutFloatingPL()
        {
            decimal opPL = numOptShortBinaryPayout == null ? new decimal(0) : (decimal)numOptShortBinaryPayout;
            opPL += numOptShortBinaryFloatingPL == null ? new decimal(0) : (decimal)numOptShortBinaryFloatingPL;

            return Math.Round(opPL, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
        }


        public virtual decimal GetOptionNM()
        {
            if (numOptNM != null)
            {
                decimal prep = (decimal)numOptNM;
                return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
            }

            return new Decimal(0);
        }

         /// <summary>
         /// A null credit yields zero, so callers cannot tell a missing credit from a zero credit.
         /// </summary>
         public virtual decimal GetCredit()
         {
             if (numCredit != null)
             {
                 decimal prep = (decimal)numCredit;
                 return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
             }

             return new Decimal(0);
         }


         /// <summary>
         /// Same rule for the settlement limit, where a missing limit also reads as a limit of
         /// zero.
         /// </summary>
         public virtual decimal GetSettlementLimit()
         {
             if (numSettlementLimit != null)
             {
                 decimal prep = (decimal)numSettlementLimit;
                 return Math.Round(prep, (int)nCalcDecimal, MidpointRounding.AwayFromZero);
             }

             return new Decimal(0);
         }

    }
}
