using System;

using belriNo.Abstractmodel;
using teldaRex.Rec;
using jaldaNia;

namespace belriNo
{
    /**
 * FXClientAccount Back dating Model
 */
    public class FXClientAccountBackDate : FXClientAccountModel 
    {

        public FXClientAccountBackDate(NRecord rec) : base(rec)
        {
        }
        #region << FXClientAccount Details - Amount >>
        /** Get commission value
	 *  @return	commission value in decimal
   */
        public virtual decimal GetCommission()
        {
            // An unset commission returns exactly 0 and skips the rounding. A set value is rounded
            // half away from zero to nCalcDecimal places, so with 2 places 1.005 gives 1.01 and
            // -1.005 gives -1.01. nCalcDecimal.Value is read only when the amount is set, and it
            // throws if the decimals are unset at that point.
            return (numCommission == null ? 0 : Math.Round((decimal) numCommission, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get interest value
	 *  @return	interest value in decimal
   */
        public virtual decimal GetInterest()
        {
            // Same pattern as GetCommission: an unset amount reads as 0, and a set one is rounded
            // half away from zero to nCalcDecimal places.
            return (numInterest == null ? 0 : Math.Round((decimal) numInterest, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get PL value
	 *  @return	PL value in decimal
   */
        public virtual decimal GetPL()
        {
            // An unset PL reads as 0, so a missing figure cannot be told apart from a real zero
            // through this getter.
            return (numPL == null ? 0 : Math.Round((decimal) numPL, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get floating PL value
	 *  @return	floating PL value in decimal
   */
        public virtual decimal GetFloatingPL()
        {
            // This is the plain floating PL. The option parts come from GetOptionFloatingPL.
            return (numFloatingPL == null ? 0 : Math.Round((decimal)numFloatingPL, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get balance value
	 *  @return	balance value in decimal
   */
        public virtual decimal GetBalance()
        {
            return (numBalance == null ? 0 : Math.Round((decimal) numBalance, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get necessary margin value
	 *  @return	necessary margin value in decimal
   */
        public virtual decimal GetNecessaryMargin()
        {
            // This is the necessary margin for the account. The option margin comes separately
            // from GetOptionNM.
            return (numNM == null ? 0 : Math.Round((decimal) numNM, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get effective margin value
	 *  @return	effective margin value in decimal
   */
        public virtual decimal GetEffectiveMargin()
        {
            return (numEM == null ? 0 : Math.Round((decimal) numEM, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get storage adjustment value
	 *  @return	storage adjustment value in decimal
   */
        public virtual decimal GetStorageAdjustment()
        {
            return (numStorageAdjustment == null ? 0 : Math.Round((decimal) numStorageAdjustment, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get agent commission value
	 *  @return	agent commission value in decimal
   */
        public virtual decimal GetAgentCommission()
        {
            return (numAgentCommission == null ? 0 : Math.Round((decimal) numAgentCommission, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get margin deposit value
	 *  @return	margin deposit value in decimal
   */
        public virtual decimal GetMarginDeposit()
        {
            return (numMarginDeposit == null ? 0 : Math.Round((decimal) numMarginDeposit, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get margin withdrawal value
	 *  @return	margin withdrawal value in decimal
   */
        public virtual decimal GetMarginWithdrawal()
        {
            return (numMarginWithdrawal == null ? 0 : Math.Round((decimal) numMarginWithdrawal, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get BOE value
	 *  @return	BOE value in decimal
   */
        public virtual decimal GetBOE()
        {
            return (numBOE == null ? 0 : Math.Round((decimal) numBOE, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get dividend value
	 *  @return	dividend value in decimal
   */
        public virtual decimal GetDividend()
        {
            return (numDividend == null ? 0 : Math.Round((decimal) numDividend, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get performancefees value
	 *  @return	performance fees value in decimal
   */
        public virtual decimal GetPerformanceFees()
        {
            return (numPerformanceFees == null ? 0 : Math.Round((decimal) numPerformanceFees, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get premium value
	 *  @return	premium value in decimal
   */
        public virtual decimal GetPremium()
        {
            return (numPremium == null ? 0 : Math.Round((decimal) numPremium, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get lock amount value
	 *  @return	lock amount value in decimal
   */
        public virtual decimal GetLockAmount()
        {
            return (numLockAmount == null ? 0 : Math.Round((decimal) numLockAmount, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get long option premium value
	 *  @return	long option premium value in decimal
   */
        public virtual decimal GetLongOptionPremium()
        {
            // This reads numOptPremium. The long floating PL of options has its own getter,
            // GetLongOptionFloatingPL.
            return (numOptPremium == null ? 0 : Math.Round((decimal) numOptPremium, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get option floating PL value
	 *  @return	option floating PL value in decimal
   */
        public virtual decimal GetOptionFloatingPL()
        {
            // Unlike the other getters, this adds the long and short option floating PL first,
            // treating an unset side as zero, and rounds only the sum. Rounding each side first
            // can give a different result. For example, with 2 decimals, 0.005 + 0.005 rounds to
            // 0.01, but rounding each side gives 0.01 + 0.01 = 0.02.
            return Math.Round((numOptLongFloatingPL == null ? 0 : (decimal)numOptLongFloatingPL) + (numOptShortFloatingPL == null ? 0 : (decimal)numOptShortFloatingPL), nCalcDecimal.Value, MidpointRounding.AwayFromZero);
        }

        /** Get long option floating PL value
	 *  @return	long option floating PL value in decimal
   */
        public virtual decimal GetLongOptionFloatingPL()
        {
            // This is the long side alone. GetOptionFloatingPL adds the short side to it before
            // rounding.
            return (numOptLongFloatingPL == null ? 0 : Math.Round((decimal) numOptLongFloatingPL, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get short binary payout value
	 *  @return	short binary payout value in decimal
   */
        public virtual decimal GetShortBinaryPayout()
        {
            // This is the payout alone. GetShortBinaryPayoutFloatingPL adds the floating PL to it.
            return (numOptShortBinaryPayout == null ? 0 : Math.Round((decimal) numOptShortBinaryPayout, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get short binary payout floating PL value
	 *  @return	short binary payout floating PL value in decimal
   */
        public virtual decimal GetShortBinaryPayoutFloatingPL()
        {
            // The short binary payout and the short binary floating PL are summed before a single
            // rounding, and an unset part counts as zero. This result therefore includes the
            // payout that GetShortBinaryPayout returns on its own, so adding the two getters
            // together counts the payout twice.
            return Math.Round((numOptShortBinaryPayout == null ? 0 : (decimal)numOptShortBinaryPayout) + (numOptShortBinaryFloatingPL == null ? 0 : (decimal)numOptShortBinaryFloatingPL), nCalcDecimal.Value, MidpointRounding.AwayFromZero); ;
        }

        /** Get option NM value
	 *  @return	option NM value in decimal
   */
        public virtual decimal GetOptionNM()
        {
            return (numOptNM == null ? 0 : Math.Round((decimal) numOptNM, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }


        #endregion

        #region << FXClientAccount Details - String >>
        /** Get client firstname value
	 *  @return	client firstname value in string
   */
        public virtual string GetFirstName()
        {
            // This returns the stored string as is, with no trimming and no default, so the result
            // may be null.
            return sFirstName;
        }

        /** Get client lastname value
	 *  @return	client lastname value in string
   */
        public virtual string GetLastName()
        {
            return sLastName;
        }

        /** Get branch currency value
	 *  @return	branch currency value in string
   */
        public virtual string GetBranchCurrency()
        {
            // This returns the value held in sCurrDesc as the branch currency.
            return sCurrDesc;
        }

        /** Get branch name value
	 *  @return	branch name value in string
   */
        public virtual string GetBranchName()
        {
            return sBranchName;
        }
        #endregion

        #region << FXClientAccount Details - Date >>
        /** Get Previous balance value
	 *  @return	Previous balance value in decimal
   */
        public virtual decimal GetPreviousBalance()
        {
            // The previous balance uses the same null-to-zero and rounding rule as the current
            // balance, so the two can be compared at equal precision.
            return (numPreBalance == null ? 0 : Math.Round((decimal) numPreBalance, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }
        #endregion
        #region << FXClientAccount Deposit/Withdrawal Details >>
        /** Get EFPPledge value
	 *  @return	EFPPledge value in decimal
   */
        public virtual decimal GetEFPPledge()
        {
            return (numEFPPledge == null ? 0 : Math.Round((decimal) numEFPPledge, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get EFPKeep value
	 *  @return	EFPKeep value in decimal
   */
        public virtual decimal GetEFPKeep()
        {
            return (numEFPKeep == null ? 0 : Math.Round((decimal) numEFPKeep, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get EFP value
	 *  @return	EFP value in decimal
   */
        public virtual decimal GetEFP()
        {
            return (numEFP == null ? 0 : Math.Round((decimal) numEFP, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get CustodianFee value
	 *  @return	CustodianFee value in decimal
   */
        public virtual decimal GetCustodianFee()
        {
            return (numCustodianFee == null ? 0 : Math.Round((decimal) numCustodianFee, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get Projected Margin value
	 *  @return	Projected Margin value in decimal
   */
        public virtual decimal GetProjectedMargin()
        {
            return (numProjectedMargin == null ? 0 : Math.Round((decimal) numProjectedMargin, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get Credit value
	 *  @return	Credit value in decimal
   */
        public virtual decimal GetCredit()
        {
            return (numCredit == null ? 0 : Math.Round((decimal) numCredit, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }

        /** Get Settlement Limit value
	 *  @return	Settlement Limit value in decimal
   */
        public virtual decimal GetSettlementLimit()
        {
            // The settlement limit is rounded like every other amount, so an unset limit reads as
            // 0 and not as no limit.
            return (numSettlementLimit == null ? 0 : Math.Round((decimal) numSettlementLimit, nCalcDecimal.Value, MidpointRounding.AwayFromZero));
        }
        #endregion
    }
}
