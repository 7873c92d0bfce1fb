using belriNo.Abstractmodel;
using teldaRex.Rec;
using jaldaNia;
namespace belriNo
{
    public class FXClient: FXClientModel
    {
        /// <summary>
        /// Packs this client into an NRecord for sending. With bLite true only the object name,
        /// client code, branch, change timestamp and the flag itself are written.
        /// </summary>
        public virtual NRecord GetNRecord(bool bLite)
        {
            NRecord record = null;
            record = new NRecord();
            record.Add(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG, sObjName);
            record.SetStringValueByTag("sClientCode", sClientCode);
            record.Add("nBranchCode", nBranchCode);
            record.Add("dtChgTimestamp", dtChgTimestamp);
            // The bLite flag travels in the record so the receiver can tell a partial record from
            // a full one.
            record.Add("bLite", bLite);
            if (!bLite)
            {
                record.SetStringValueByTag("sAgentCode", sAgentCode);
                record.Add("sLoginID", sLoginID);
                record.SetStringValueByTag("sFirstName", sFirstName);
                record.SetStringValueByTag("sLastName", sLastName);
                record.Add("nClientStatusType", nClientStatusType);
                record.Add("bAutoMargin", bAutoMargin);
                record.Add("bFreeMargin", bFreeMargin);
                // ToString is called directly, so sAgentPassword must not be null when a full
                // record is built.
                record.SetStringValueByTag("sAgentPassword", sAgentPassword.ToString());
                record.Add("nChgDiscount", nChgDiscount);
                record.Add("nChgAccount", nChgAccount);
                record.Add("nChgProductParam", nChgProductParam);
                record.Add("nChgOrder", nChgOrder);
                record.Add("nChgOrderSettle", nChgOrderSettle);
                record.Add("nChgLimitOpen", nChgLimitOpen);
                record.Add("nChgLimitSettle", nChgLimitSettle);
                // Client parameters are added last, after all fixed fields.
                ModelHelper.AddParamMapToNRecord(clientParameters, record);
            }

            return record;
        }
        
    }
}
