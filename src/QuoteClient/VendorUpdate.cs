/*
 * Parses one pipe-delimited vendor row into a vendor id, description and status, and stamps the
 * parse time in milliseconds. All parsing runs in the constructor through SetData, so each
 * instance holds one row. GetChangeTime turns that stamp back into a time-of-day string.
 */
namespace QuoteClient
{
    using System;
    using System.Globalization;
    using jaldaNia;

    public class VendorUpdate : QSDataItem
    {
        public const int FIELD_VENDOR_ID = 0x0;
        public const int FIELD_QS_DESCRIPTION = 0x1;
        public const int FIELD_STATUS = 0x2;

        private int _nVendorID;
        private string _sVendorDescription;
        private string _sStatus;
        private long _changeTimestamp;

        public int nVendorID
        {
            get { return _nVendorID; }
            set { _nVendorID = value; }
        }

        public string sVendorDescription
        {
            get { return _sVendorDescription; }
            set { _sVendorDescription = value; }
        }

        public string sStatus
        {
            get { return _sStatus; }
            set { _sStatus = value; }
        }

        public long changeTimestamp
        {
            get { return _changeTimestamp; }
            set { _changeTimestamp = value; }
        }

        public VendorUpdate(string vendorDataRow)
        {
            SetData(vendorDataRow);
        }

        private void SetData(string vendorDataRow)
        {
            // The token's position picks its field. For "7|Feed A|UP", 7 becomes nVendorID, "Feed
            // A" the description and "UP" the status. Tokens past index 2 are ignored, and fields
            // missing from a short row keep their defaults.
            String[] tokens = vendorDataRow.Split('|');

            for (int i = 0, count = tokens.Length; i < count; i++)
            {
                int fieldId = i;
                String fieldValue = tokens[i];

                switch (fieldId)
                {
                    case FIELD_VENDOR_ID:
                        // Convert.ToInt32 throws on a non-numeric or empty first token, or on one
                        // outside Int32 range, so a bad row fails construction.
                        this.nVendorID = Convert.ToInt32(fieldValue);
                        break;

                    case FIELD_QS_DESCRIPTION:
                        this.sVendorDescription = fieldValue;
                        break;

                    case FIELD_STATUS:
                        this.sStatus = fieldValue;
                        break;

                    default:
                        break;
                }
            }

            // The stamp is taken after the fields are set, so it records when the row was parsed,
            // not any time carried in the row.
            this.changeTimestamp = DateTimeHelper.CurrentMillisecond();
        }

        public virtual String GetChangeTime()
        {
            // Formats the time of day as "HH:mm:ss" using the invariant culture, whatever the
            // current culture's default layout is.
            return DateTimeHelper.DateTimeFromMillisecond(this.changeTimestamp).ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
