/*
 * Holds one structure row: id, market code, plan id, name, period duration and its type, period,
 * expiry trade time and cut time. Every property has a private setter and is filled once by the
 * constructor.
 */
using teldaRex;
using System;

namespace belriNo
{
    public class FXGenOptionPRIStructure
    {
        public int? nStructID { get; private set; }
        public int? nMarketCode { get; private set; }
        public int? nPlanID { get; private set; }

        public string sStructName { get; private set; }
        public int? nPeriodDuration { get; private set; }
        public string sDurationType { get; private set; }
        public int? nPeriod { get; private set; }
        public DateTime? dtExpiryTrade { get; private set; }
        public int? nCutTime { get; private set; }

        /// <summary>
        /// Copies the arguments unchanged, with no validation; nullable fields keep a missing value
        /// distinct from zero.
        /// </summary>
        public FXGenOptionPRIStructure(int? nStructID, int? nMarketCode, int? nPlanID, string sStructName, 
            int? nPeriodDuration, string sDurationType, int? nPeriod, DateTime? dtExpiryTrade, int? nCutTime)
        {
            this.nStructID = nStructID;
            this.nMarketCode = nMarketCode;
            this.nPlanID = nPlanID;
            this.sStructName = sStructName;
            this.nPeriodDuration = nPeriodDuration;
            this.sDurationType = sDurationType;
            this.nPeriod = nPeriod;
            this.dtExpiryTrade = dtExpiryTrade;
            this.nCutTime = nCutTime;
        }
    }
}
