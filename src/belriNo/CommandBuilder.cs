/*
 * Builds one outgoing request as a GMessage. A TRecord takes the command name under tag 100, the
 * reply's return type under 101 and a fixed 3 under 102. Each Add call then appends one parameter
 * under the next tag, counting up from 0. GetCommand serializes whatever the record holds at that
 * moment, so every Add must come before it.
 */
using teldaRex;
using teldaRex.Rec;
using System;

namespace belriNo
{
    public class CommandBuilder
    {
        /// <summary>Return type of the order commands: a result set (reply header 2).</summary>
        public const byte VERSION_2 = 2;

        /// <summary>
        /// Record that collects the header fields and the parameters across calls; it is written
        /// out by GetCommand.
        /// </summary>
        private TRecord cmd;
        /// <summary>
        /// Tag for the next parameter; it is reset to 0 in the constructor, so parameters are
        /// identified by position (Add(5) then Add("x") gives tags 0 and 1).
        /// </summary>
        private int paramTag;

        /// <summary>
        /// Builds the named command; the return type is the one its reply is read as: a result set
        /// (2) for the order, security and strike lists, a record (6) for the others.
        /// </summary>
        public CommandBuilder(RequestType requestType, Priority priority)
            : this(requestType.ToString(), ReturnTypeOf(requestType))
        {
        }

        private static byte ReturnTypeOf(RequestType requestType)
        {
            // Any request type not listed below falls to 6.
            switch (requestType)
            {
                case RequestType.GET_DAILY_OPEN_ORDER_LIST_EX:
                case RequestType.GET_DAILY_SETTLE_ORDER_LIST_EX:
                case RequestType.GET_SECURITY_SETTING:
                case RequestType.GET_MARKET_ORDER_BATCH:
                case RequestType.GET_PRODUCT_STRIKE_POINT:
                    return 2;
                default:
                    return 6;
            }
        }

        public CommandBuilder(string sCmdName, byte nReturnType)
        {
            this.cmd = new TRecord();
            this.cmd.Add(100, sCmdName);
            // The cast to byte? stores the value through the record's nullable overload, matching
            // the constant at 102.
            this.cmd.Add(101, (byte?)nReturnType);
            this.cmd.Add(102, (byte?)3);

            this.paramTag = 0;
        }

        public virtual void Add(bool value)
        {
            // Post-increment stores the value under the current tag and then advances it; every
            // overload below follows the same pattern, so the call order fixes the tags.
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(byte value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(short value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(int value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(int? value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(long value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(long? value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(DateTime value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(DateTime? value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(float value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(double value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(string value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(decimal? value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(bool? value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual void Add(byte[] value)
        {
            this.cmd.Add(this.paramTag++, value);
        }

        public virtual GMessage GetCommand()
        {
            GMessage gMessage = null;
                // Header 0 is set before writing, and Pack is called only after the whole record
                // has been written.
                gMessage = new GMessage(true, false, true, true, 1024, 1024, 1024);
                gMessage.Header = 0;
                this.cmd.WriteTo(gMessage);
                gMessage.Pack();

            return gMessage;
        }
    }
}
