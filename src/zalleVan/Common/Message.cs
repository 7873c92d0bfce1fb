/*
 * Immutable timestamp and text pair. Two messages are equal only when both fields match, and
 * ordering sorts by msgTime first, then by msg.
 */
using System;

namespace zalleVan.Common
{
    public class Message : IComparable
    {
		private long msgTime_Backing;

		public long msgTime
		{
			get
			{
				return (msgTime_Backing);
			}
			private set
			{
				msgTime_Backing = (value);
			}
		}

		private string msg_Backing;

		public string msg
		{
			get
			{
				return (msg_Backing);
			}
			private set
			{
				msg_Backing = (value);
			}
		}

		public Message(long msgTime, string msg)
		{
			this.msgTime = msgTime;
			this.msg = msg;
		}

		public override bool Equals(object o)
		{
			Message c = o as Message;
			if (c == null)
			{
				return false;
			}
			if (c.msgTime != msgTime)
			{
				return false;
			}
			return c.msg == msg;
		}

		public override int GetHashCode()
		{
			// Hashing only msg keeps equal messages on equal hashes, since Equals requires msg to
			// match.
			return msg.GetHashCode();
		}

		public virtual int CompareTo(object o)
		{
			Message c = o as Message;
			if (c == null)
			{
				throw new ArgumentException("Object for comparsion is not a instance of Message.");
			}
			if (msgTime < c.msgTime)
			{
				return -1;
			}
			else if (msgTime == c.msgTime)
			{
				// On equal times the ordinal text comparison decides and may return any magnitude.
				// Time 5 against 7 returns -1 before reaching this line.
				return String.CompareOrdinal(msg, c.msg);
			}
			return 1;
		}

    }
}
