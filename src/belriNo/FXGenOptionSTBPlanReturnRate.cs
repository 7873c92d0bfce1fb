/*
 * Holds one return-rate entry of a plan, whose cut time is given as hour, minute and second, and
 * works out that time as a single count of seconds. Every property is set once in the constructor
 * and cannot be changed afterwards.
 */
namespace belriNo
{
    public class FXGenOptionSTBPlanReturnRate
    {   
        public int? nPlanID { get; private set; }
        public int? nTotalSeconds { get; private set; }        
        public int? nStrategy { get; private set; }
		public int? nHour { get; private set; }   
		public int? nMinute { get; private set; }   
		public int? nSecond { get; private set; }   
		public int? nDisallowBeforeCutTimeSecond { get; private set; }   
        public int? nReturnRateDecimal { get; private set; }        
        public decimal? numReturnRate { get; private set; }

        public FXGenOptionSTBPlanReturnRate(int? nPlanID
                                            , int? nStrategy
                                            , int? nHour
                                            , int? nMinute
                                            , int? nSecond
                                            , int? nDisallowBeforeCutTimeSecond
                                            , int? nReturnRateDecimal
                                            , decimal? numReturnRate)
        {
            this.nPlanID = nPlanID;
            this.nStrategy = nStrategy;
            this.nHour = nHour;
            this.nMinute = nMinute;
            this.nSecond = nSecond;
            this.nDisallowBeforeCutTimeSecond = nDisallowBeforeCutTimeSecond;
            // Nullable arithmetic makes the total null if any part is null; for 1, 30, 15 it is
            // 3600 + 1800 + 15 = 5415.
            nTotalSeconds = (nHour * 60 * 60) + (nMinute * 60) + nSecond;
            this.nReturnRateDecimal = nReturnRateDecimal;
            this.numReturnRate = numReturnRate;
        }
    }
}
