/*
 * Carries a reply code, a message and an untyped payload tagged by a type-name string; nothing
 * here checks that the tag matches the payload.
 */
namespace velveVan.Trade
{
    public class FXResponse
    {
        public int Reply { get; set; }

        public string Message { get; set; }

        public string ObjType { get; set; }

        public object ObjResponse { get; set; }

        /// <summary>
        /// Starts with Reply -1 and empty strings for every other field, the payload included, so
        /// none is null.
        /// </summary>
        public FXResponse()
        {
            this.Reply = -1;
            this.Message = string.Empty;
            this.ObjType = string.Empty;
            this.ObjResponse = string.Empty;
        }

        public FXResponse(int nReply, string sMessage, string sObjType, object objResponse)
        {
            this.Reply = nReply;
            this.Message = sMessage;
            this.ObjType = sObjType;
            this.ObjResponse = objResponse;
        }
    }
}
