/*
 * Holds the outcome of a limit order as five independent nullable values, each behind a plain
 * get/set property with no checks, so a new instance starts with every property null.
 */
using System;

namespace velveVan.Trade
{
    public class LimitOrderReply
    {
        /// <summary>
        /// Result and Reply are separate fields, and setting one never changes the other.
        /// </summary>
        private Nullable<int> result;

        public Nullable<int> Result
        {
            get
            {
                return this.result;
            }

            set
            {
                this.result = value;
            }
        }

        private Nullable<int> reply;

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

        private String message;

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

        private Nullable<int> ticket;

        public Nullable<int> Ticket
        {
            get
            {
                return this.ticket;
            }

            set
            {
                this.ticket = value;
            }
        }

        /// <summary>
        /// Stored as an int? with no range check, so negative values and null are both kept as
        /// given.
        /// </summary>
        private Nullable<int> limitVariation;

        public Nullable<int> LimitVariation
        {
            get
            {
                return this.limitVariation;
            }

            set
            {
                this.limitVariation = value;
            }
        }
    }
}
