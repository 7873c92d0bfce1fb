/*
 * Defines the fixed set of order open-status values as shared instances of an integer code and
 * display text, and converts stored codes back to them. Codes are not contiguous: 1 to 11 form a
 * run, then 19, 150, 151 and 320 stand apart. The private constructor keeps the static fields as
 * the only instances, so references from GetOpenStatusType compare equal to the fields with ==.
 */
namespace belriNo
{
    public class FXOrderOpenStatusType
    {
        public static readonly FXOrderOpenStatusType OUTSTANDING = new FXOrderOpenStatusType(1, "Outstanding");
        public static readonly FXOrderOpenStatusType PARTIALLY_CLOSED = new FXOrderOpenStatusType(2, "Partially Closed");
        public static readonly FXOrderOpenStatusType FULLY_CLOSED = new FXOrderOpenStatusType(3, "Fully Closed");
        public static readonly FXOrderOpenStatusType CANCELLED = new FXOrderOpenStatusType(4, "Cancelled");
        public static readonly FXOrderOpenStatusType DEALER_PENDING = new FXOrderOpenStatusType(5, "Dealer Pending");
        public static readonly FXOrderOpenStatusType REQUOTE = new FXOrderOpenStatusType(6, "Requote");
        public static readonly FXOrderOpenStatusType CLIENT_PENDING = new FXOrderOpenStatusType(7, "Client Pending");
        public static readonly FXOrderOpenStatusType REJECTED = new FXOrderOpenStatusType(8, "Rejected");
        public static readonly FXOrderOpenStatusType OPENED = new FXOrderOpenStatusType(9, "Opened");
        public static readonly FXOrderOpenStatusType TIMEOUT = new FXOrderOpenStatusType(10, "Timeout");
        public static readonly FXOrderOpenStatusType PROCESSING = new FXOrderOpenStatusType(11, "Processing");
        /// <summary>
        /// PROCESSING (11), BML_PROCESSING (19) and DELAY_PENDING (150) all display "Processing";
        /// code that branches on status must use nType or the instance, not ToString.
        /// </summary>
        public static readonly FXOrderOpenStatusType BML_PROCESSING = new FXOrderOpenStatusType(19, "Processing");
        public static readonly FXOrderOpenStatusType INSUFFICIENT_EM_CANCELLED = new FXOrderOpenStatusType(320, "Insufficient EM, Cancelled");
        public static readonly FXOrderOpenStatusType FXCM_PENDING = new FXOrderOpenStatusType(151, "LP Pending");
        public static readonly FXOrderOpenStatusType DELAY_PENDING = new FXOrderOpenStatusType(150, "Processing");
        public static readonly FXOrderOpenStatusType UNKNOWN = new FXOrderOpenStatusType(-1, "Unknown");

		private int _type;
		private string _desc;

		/// <summary>
		/// Assigns through the public setters; because these instances are static and shared, a
		/// later set of nType or sDesc alters the status for every holder and for GetHashCode.
		/// </summary>
		private FXOrderOpenStatusType(int nType, string sDesc)
		{
			this.nType = nType;
			this.sDesc = sDesc;
		}

		public int nType
		{

			get
			{ return _type; }
			set
			{ _type = value; }
		}

		public string sDesc
		{
			 get
			{ return _desc; }
			set
			{ _desc = value; }
		}

		public override string ToString() 
		{
			return _desc;
		}  

		/// <summary>
		/// Returns the code, e.g. 320 for INSUFFICIENT_EM_CANCELLED; codes are unique per instance
		/// here, so hashing agrees with the inherited reference equality.
		/// </summary>
		public override int GetHashCode()
		{
			return _type;
		}

        public static FXOrderOpenStatusType GetOpenStatusType(int nType)
		{
			FXOrderOpenStatusType openStatus = null;

			// Case order does not matter, as 151 is listed before 150; adding a status needs both
			// a new field and a new case, or its code falls through to UNKNOWN.
			switch (nType)
			{
				case 1:
						openStatus = FXOrderOpenStatusType.OUTSTANDING;
				        break;
				case 2:
						openStatus = FXOrderOpenStatusType.PARTIALLY_CLOSED;
						break;
				case 3:
						openStatus = FXOrderOpenStatusType.FULLY_CLOSED;
						break;
				case 4:
						openStatus = FXOrderOpenStatusType.CANCELLED;
						break;
				case 5:
						openStatus = FXOrderOpenStatusType.DEALER_PENDING;
						break;
				case 6:
						openStatus = FXOrderOpenStatusType.REQUOTE;
						break;
				case 7:
						openStatus = FXOrderOpenStatusType.CLIENT_PENDING;
						break;
				case 8:
						openStatus = FXOrderOpenStatusType.REJECTED;
						break;
				case 9:
						openStatus = FXOrderOpenStatusType.OPENED;
						break;
				case 10:
						openStatus = FXOrderOpenStatusType.TIMEOUT;
						break;
				case 11:
						openStatus = FXOrderOpenStatusType.PROCESSING;
						break;
				case 19:
						openStatus = FXOrderOpenStatusType.BML_PROCESSING;
						break;
				case 151:
						openStatus = FXOrderOpenStatusType.FXCM_PENDING;
						break;
				case 150:
						openStatus = FXOrderOpenStatusType.DELAY_PENDING;
						break;
				case 320:
						openStatus = FXOrderOpenStatusType.INSUFFICIENT_EM_CANCELLED;
						break;
				// Gaps such as 0 or 12 to 18 give UNKNOWN, never null.
				default:
						openStatus = FXOrderOpenStatusType.UNKNOWN;
						break;
			}
			return openStatus;
		}

    }
}
