/*
 * Converts a client between its fields and an NRecord keyed by string tags, where the constructor
 * reads a record and GetNRecord builds one. The bLite flag written into each record tells the
 * constructor whether the full field set follows, so a record from GetNRecord(true) yields a
 * client with only the code, branch, timestamp and name set.
 */
using belriNo.Abstractmodel;
using teldaRex.Rec;
using jaldaNia;
namespace belriNo
{
    public class FXClient: FXClientModel
    {
        /// <summary>
        /// Reads a client from a record written by GetNRecord: the lite fields always, the rest
        /// when the record's bLite flag is false.
        /// </summary>
        public FXClient(NRecord rec)
        {
            sObjName = rec.TryGetStringValueByTag(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG);
            sClientCode = rec.TryGetStringValueByTag("sClientCode");
            nBranchCode = rec.TryGetIntValueByTag("nBranchCode");
            dtChgTimestamp = rec.TryGetTimestampValueByTag("dtChgTimestamp");
            bLite = rec.TryGetBooleanValueByTag("bLite");
            if (bLite != true)
            {
                sAgentCode = rec.TryGetStringValueByTag("sAgentCode");
                sLoginID = rec.TryGetStringValueByTag("sLoginID");
                sFirstName = rec.TryGetStringValueByTag("sFirstName");
                sLastName = rec.TryGetStringValueByTag("sLastName");
                nClientStatusType = rec.TryGetIntValueByTag("nClientStatusType");
                bAutoMargin = rec.TryGetBooleanValueByTag("bAutoMargin");
                bFreeMargin = rec.TryGetBooleanValueByTag("bFreeMargin");
                // The password travels as a string and is turned into a character array only when
                // the tag returns non-null, so a missing tag leaves sAgentPassword unchanged.
                string password = rec.TryGetStringValueByTag("sAgentPassword");
                if (password != null)
                    sAgentPassword = password.ToCharArray();
                nChgDiscount = rec.TryGetLongValueByTag("nChgDiscount");
                nChgAccount = rec.TryGetLongValueByTag("nChgAccount");
                nChgProductParam = rec.TryGetLongValueByTag("nChgProductParam");
                nChgOrder = rec.TryGetLongValueByTag("nChgOrder");
                nChgOrderSettle = rec.TryGetLongValueByTag("nChgOrderSettle");
                nChgLimitOpen = rec.TryGetLongValueByTag("nChgLimitOpen");
                nChgLimitSettle = rec.TryGetLongValueByTag("nChgLimitSettle");
                // The parameter map is optional in the record; without its tag, clientParameters
                // keeps its current value.
                if (rec.ContainsTag(ModelHelper.NRECORD_PARAM_MAP_TAG))
                    clientParameters = ModelHelper.GetParamMapFromNRecord(rec);
            }
        }

        /// <summary>
        /// Builds a new record on each call; the bLite argument both picks the fields written and
        /// is stored in the record, so the constructor reading it back selects the same subset.
        /// </summary>
        public virtual NRecord GetNRecord(bool bLite)
        {
            NRecord record = null;
            record = new NRecord();
            // The object name uses a shared constant tag, while every other field uses its own
            // field name as its tag, and the constructor reads these same tags.
            record.Add(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG, sObjName);
            record.SetStringValueByTag("sClientCode", sClientCode);
            record.Add("nBranchCode", nBranchCode);
            record.Add("dtChgTimestamp", dtChgTimestamp);
            // Must be written before any full fields, since the constructor reads this flag to
            // decide whether to look for them.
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
                // The characters are sent as a string, so sAgentPassword must not be null when a
                // full record is built.
                record.SetStringValueByTag("sAgentPassword", new string(sAgentPassword));
                record.Add("nChgDiscount", nChgDiscount);
                record.Add("nChgAccount", nChgAccount);
                record.Add("nChgProductParam", nChgProductParam);
                record.Add("nChgOrder", nChgOrder);
                record.Add("nChgOrderSettle", nChgOrderSettle);
                record.Add("nChgLimitOpen", nChgLimitOpen);
                record.Add("nChgLimitSettle", nChgLimitSettle);
                // The constructor reads the map back with ModelHelper.GetParamMapFromNRecord, but
                // only when ModelHelper.NRECORD_PARAM_MAP_TAG is present.
                ModelHelper.AddParamMapToNRecord(clientParameters, record);
            }

            return record;
        }
        
    }
}
