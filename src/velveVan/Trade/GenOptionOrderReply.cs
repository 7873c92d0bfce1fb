/*
 * Holds one option-order reply as a set of independent values, each kept in a private field and
 * exposed through a matching get/set property. No member computes, checks or links any value to
 * another, so the code that fills an instance decides what each value means and which ones stay
 * unset. Every numeric and date field is Nullable and the strings are reference types, so a new
 * instance starts with every value null, and a caller can tell a value that was never supplied
 * apart from a real zero or default date.
 */
using zalleVan;
using System;

namespace velveVan.Trade
{
    /// <summary>
    /// There is only the implicit public parameterless constructor, so callers create an empty
    /// instance and assign properties one at a time, and nothing enforces that any property is set.
    /// </summary>
    public class GenOptionOrderReply
    {
        /// <summary>
        /// Nothing ties this value to Message or Order; each one is assigned and read on its own.
        /// </summary>
        private Nullable<int> reply;

        private String message;

        private Nullable<int> order;

        /// <summary>
        /// Strings are stored as given: null and an empty string are both accepted and stay
        /// distinct.
        /// </summary>
        private String clientCode;

        private Nullable<int> branchCode;

        private String agentCode;

        /// <summary>
        /// This is the only long field, so it can hold values above int's 2,147,483,647 limit;
        /// copying it into an int elsewhere needs a range check or an explicit cast that can
        /// overflow.
        /// </summary>
        private Nullable<long> nid;

        /// <summary>
        /// DtProcessed and DtProcessedTrade are separate values, and neither is derived from or
        /// checked against the other, so either one may be null, earlier or later on its own.
        /// </summary>
        private Nullable<DateTime> dtProcessed;

        private Nullable<DateTime> dtProcessedTrade;

        private Nullable<int> nMarketCode;

        /// <summary>
        /// decimal keeps base-10 amounts exact; for example, 0.1m + 0.2m equals 0.3m exactly, which
        /// double arithmetic does not give. Commission, InvestmentAmount, PayoutRate, Payout and
        /// Strike all use this type.
        /// </summary>
        private Nullable<decimal> commission;

        private String productName;

        /// <summary>
        /// This value is only stored. No member of this class rounds or formats any decimal field
        /// with NDecimal or NReturnRateDecimal, so code that displays the amounts has to apply them
        /// itself.
        /// </summary>
        private Nullable<int> nDecimal;

        private Nullable<decimal> investmentAmount;

        private Nullable<int> nStructID;

        private String sPeriodDuration;

        private Nullable<int> nInvestID;

        private Nullable<int> nInvestSeq;

        /// <summary>
        /// DtOptionExpiry is not compared with DtProcessed or with the current time, so an expiry
        /// in the past is kept as given.
        /// </summary>
        private Nullable<DateTime> dtOptionExpiry;

        /// <summary>
        /// PayoutRate and Payout are independent: assigning PayoutRate does not recompute Payout
        /// from InvestmentAmount or anything else, so a caller who changes one must also set the
        /// other if the two are to agree.
        /// </summary>
        private Nullable<decimal> payoutRate;

        private Nullable<decimal> payout;

        /// <summary>
        /// OptionStatusType and OptionType accept any int or null with no range check.
        /// </summary>
        private Nullable<int> optionStatusType;

        private Nullable<int> optionType;

        private Nullable<int> nReturnRateDecimal;

        private Nullable<decimal> strike;

        /// <summary>
        /// Like every property in this class, the getter returns the backing field and the setter
        /// stores the value unchanged, null included. No property raises a change notification or
        /// has a side effect.
        /// </summary>
        public Nullable<int> Reply
        {
            get
            {
                return this.reply;
            }

            set
            {
                this.reply = value;
            }
        }

        public String Message
        {
            get
            {
                return this.message;
            }

            set
            {
                this.message = value;
            }
        }

        public Nullable<int> Order
        {
            get
            {
                return this.order;
            }

            set
            {
                this.order = value;
            }
        }

        public String ClientCode
        {
            get
            {
                return this.clientCode;
            }

            set
            {
                this.clientCode = value;
            }
        }

        public Nullable<int> BranchCode
        {
            get
            {
                return this.branchCode;
            }

            set
            {
                this.branchCode = value;
            }
        }

        public String AgentCode
        {
            get
            {
                return this.agentCode;
            }

            set
            {
                this.agentCode = value;
            }
        }

        public Nullable<long> NID
        {
            get
            {
                return this.nid;
            }

            set
            {
                this.nid = value;
            }
        }

        public Nullable<DateTime> DtProcessed
        {
            get
            {
                return this.dtProcessed;
            }

            set
            {
                this.dtProcessed = value;
            }
        }

        public Nullable<DateTime> DtProcessedTrade
        {
            get
            {
                return this.dtProcessedTrade;
            }

            set
            {
                this.dtProcessedTrade = value;
            }
        }

        public Nullable<int> NMarketCode
        {
            get
            {
                return this.nMarketCode;
            }

            set
            {
                this.nMarketCode = value;
            }
        }

        public Nullable<decimal> Commission
        {
            get
            {
                return this.commission;
            }

            set
            {
                this.commission = value;
            }
        }

        public String ProductName
        {
            get
            {
                return this.productName;
            }

            set
            {
                this.productName = value;
            }
        }

        public Nullable<int> NDecimal
        {
            get
            {
                return this.nDecimal;
            }

            set
            {
                this.nDecimal = value;
            }
        }

        public Nullable<decimal> InvestmentAmount
        {
            get
            {
                return this.investmentAmount;
            }

            set
            {
                this.investmentAmount = value;
            }
        }

        public Nullable<int> NStructID
        {
            get
            {
                return this.nStructID;
            }

            set
            {
                this.nStructID = value;
            }
        }

        public String SPeriodDuration
        {
            get
            {
                return this.sPeriodDuration;
            }

            set
            {
                this.sPeriodDuration = value;
            }
        }

        public Nullable<int> NInvestID
        {
            get
            {
                return this.nInvestID;
            }

            set
            {
                this.nInvestID = value;
            }
        }

        public Nullable<int> NInvestSeq
        {
            get
            {
                return this.nInvestSeq;
            }

            set
            {
                this.nInvestSeq = value;
            }
        }

        public Nullable<DateTime> DtOptionExpiry
        {
            get
            {
                return this.dtOptionExpiry;
            }

            set
            {
                this.dtOptionExpiry = value;
            }
        }

        public Nullable<decimal> PayoutRate
        {
            get
            {
                return this.payoutRate;
            }

            set
            {
                this.payoutRate = value;
            }
        }

        public Nullable<decimal> Payout
        {
            get
            {
                return this.payout;
            }

            set
            {
                this.payout = value;
            }
        }

        public Nullable<int> OptionStatusType
        {
            get
            {
                return this.optionStatusType;
            }

            set
            {
                this.optionStatusType = value;
            }
        }

        public Nullable<int> OptionType
        {
            get
            {
                return this.optionType;
            }

            set
            {
                this.optionType = value;
            }
        }

        public Nullable<int> NReturnRateDecimal
        {
            get
            {
                return this.nReturnRateDecimal;
            }

            set
            {
                this.nReturnRateDecimal = value;
            }
        }

        public Nullable<decimal> Strike
        {
            get
            {
                return this.strike;
            }

            set
            {
                this.strike = value;
            }
        }
    }
}
