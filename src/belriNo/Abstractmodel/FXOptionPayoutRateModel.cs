using System;
using System.Runtime.CompilerServices;
using belriNo.Abstractmodel;

namespace belriNo.Abstractmodel
{
    public class FXOptionPayoutRateModel
    {
        public static readonly string OBJECT_NAME = "FXOptionPayoutRate";

        public String sObjName;
        
        public Decimal? numStrikeLevel;
        public String sExpiryDesc;
        public Decimal? numPayoutRate;
        public int nOptionExpiryType;
        public int nDecimal;

        public DateTime? dtLastUpdate;
        public DateTime? dtCut;
        public int nCutTime;

        #region Override Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            // Two payout rates are equal when strike level and expiry type match; payout rate, cut
            // time and update time are ignored. Two null strike levels count as equal.
            return (obj is FXOptionPayoutRateModel)
                && numStrikeLevel.Equals(((FXOptionPayoutRateModel)obj).numStrikeLevel)
                && nOptionExpiryType.Equals(((FXOptionPayoutRateModel)obj).nOptionExpiryType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return String.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // A null numStrikeLevel hashes like a zero strike. The cast drops the fraction, so 1.25 and 1.75
            // with expiry type 2 both hash to 10000002, which still agrees with Equals. Large
            // strikes overflow and wrap without an error.
            return (int)numStrikeLevel.GetValueOrDefault() * 10000000 + this.nOptionExpiryType;
        }

        #endregion
    }
}
