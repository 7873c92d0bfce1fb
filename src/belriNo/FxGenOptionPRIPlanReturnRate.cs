/*
 * Holds one return-rate row for a plan: upper and lower bound deltas with their sequence numbers,
 * the rate, a decimal count and an update time. Values are set only by the constructor through
 * private setters.
 */
using teldaRex;
using System;
using System.ComponentModel;

namespace belriNo
{
    public class FXGenOptionPRIPlanReturnRate : INotifyPropertyChanged
    {
        public int? nPlanID { get; private set; }
        public decimal? numUBDelta { get; private set; }
        public int? nUBSeq { get; private set; }
        public decimal? numLBDelta { get; private set; }
        public int? nLBSeq { get; private set; }
        public decimal? numReturnRate { get; private set; }
        public int? nDecimal { get; private set; }
        public DateTime? dtReturnUpdate { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks for subscribers first, since invoking a null delegate would throw when nothing is
        /// listening.
        /// </summary>
        private void NotifyUpdate(string fieldName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(fieldName));
        }

        /// <summary>
        /// Stores each argument as given, with no checks; null arguments stay null in the matching
        /// properties.
        /// </summary>
        public FXGenOptionPRIPlanReturnRate(int? nPlanID, decimal? numUBDelta, int? nUBSeq, decimal? numLBDelta,
            int? nLBSeq, decimal? numReturnRate, int? nDecimal, DateTime? dtReturnUpdate)
        {
            this.nPlanID = nPlanID;
            this.numUBDelta = numUBDelta;
            this.nUBSeq = nUBSeq;
            this.numLBDelta = numLBDelta;
            this.nLBSeq = nLBSeq;
            this.numReturnRate = numReturnRate;
            this.nDecimal = nDecimal;
            this.dtReturnUpdate = dtReturnUpdate;
        }
    }
}
