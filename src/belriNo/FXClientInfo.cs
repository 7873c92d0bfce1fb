using teldaRex.Rec;

namespace belriNo
{
    /// <summary>
    /// A client's information on the chartbook.
    /// </summary>
    public class FXClientInfo
    {
        /// <summary>
        /// This field is applied to ClientRelationList json record data serialization. 
        /// Be careful when updating this field.
        /// </summary>
        public const int NOT_ACTIVATED = 0;

        /// <summary>
        /// This field is applied to ClientRelationList json record data serialization. 
        /// Be careful when updating this field.
        /// </summary>
        public const int ACTIVATED_BY_AGENT = 1;

        /// <summary>
        /// This field is applied to ClientRelationList json record data serialization. 
        /// Be careful when updating this field.
        /// </summary>
        public const int ACTIVATED_BY_CLIENT = 2;

        /// <summary>
        /// Get or set the client's accountID.
        /// </summary>
        public string sClientCode { get; set; }

        /// <summary>
        /// Get or set the client's effective margin.
        /// </summary>
        public decimal? numEffMargin { get; set; }

        /// <summary>
        /// Get or set the client's necessary margin.
        /// </summary>
        public decimal? numNecessaryMargin { get; set; }

        /// <summary>
        /// Get or set the client's floating p/l.
        /// </summary>
        public decimal? numFloatingPL { get; set; }

        /// <summary>
        /// Get or set the client's account balance.
        /// </summary>
        public decimal? numBalance { get; set; }

        /// <summary>
        /// Get or set the client's sales representative.
        /// </summary>
        public string sAgentCode { get; set; }

        /// <summary>
        /// Get or set the client's login status.
        /// </summary>
        public int? nLoginStatus { get; set; }

        /// <summary>
        /// Get or set the client's sales representative auth group type. (DIRECT_AGENT, AGENT, STUFF)
        /// </summary>
        public int? nAgentGroupType { get; set; }

        /// <summary>
        /// Defaults give a known zero state: figures start at 0 rather than null, login status
        /// starts as NOT_ACTIVATED, and the agent group type starts as 0.
        /// </summary>
        public FXClientInfo()
        {
            sClientCode = null;
            numEffMargin = 0;
            numNecessaryMargin = 0;
            numBalance = 0;
            numFloatingPL = 0;
            sAgentCode = null;
            nLoginStatus = NOT_ACTIVATED;
            nAgentGroupType = 0;
        }

        /// <summary>
        /// Builds the client from a server record by tag name. Every field except nAgentGroupType
        /// is read without a presence check, so the record's accessors decide what an absent tag
        /// yields.
        /// </summary>
        public FXClientInfo(NRecord rec)
        {
            sClientCode = rec.GetStringValueByTag("sClientCode");
            sAgentCode = rec.GetStringValueByTag("sAgentCode");
            numEffMargin = rec.GetDecimalValueByTag("numEffMargin");
            numNecessaryMargin = rec.GetDecimalValueByTag("numNecessaryMargin");
            numBalance = rec.GetDecimalValueByTag("numBalance");
            numFloatingPL = rec.GetDecimalValueByTag("numFloatingPL");
            // The value is compared against NOT_ACTIVATED, ACTIVATED_BY_AGENT and
            // ACTIVATED_BY_CLIENT, whose numbers are shared with serialized records and must stay
            // in step.
            nLoginStatus = rec.GetIntValueByTag("nLoginStatus");
            // nAgentGroupType is treated as optional in the record; when the tag is missing it
            // falls back to 0, the same value the parameterless constructor uses.
            if (rec.ContainsTag("nAgentGroupType"))
            {
                nAgentGroupType = rec.GetIntValueByTag("nAgentGroupType");
            }
            else
            {
                nAgentGroupType = 0;
            }
        }


    }
}
