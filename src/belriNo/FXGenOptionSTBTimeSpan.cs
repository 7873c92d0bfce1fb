/*
 * Pairs a length of time in seconds with the name used to display it.
 */
namespace belriNo
{
    using System;
    
    public class FXGenOptionSTBTimeSpan : IEquatable<FXGenOptionSTBTimeSpan>
    {
        public int nTotalSeconds { get; private set; }

        public string sDisplayName { get; private set; }

        public FXGenOptionSTBTimeSpan(int nTotalSeconds, string sDisplayName)
        {
            this.nTotalSeconds = nTotalSeconds;
            this.sDisplayName = sDisplayName;
        }

        public bool Equals(FXGenOptionSTBTimeSpan other)
        {
            // Only the seconds are compared, so two 300-second spans with different names are
            // equal, and null is never equal.
            return other != null && this.nTotalSeconds == other.nTotalSeconds;
        }
    }
}
