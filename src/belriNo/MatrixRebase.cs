/*
 * Holds one matrix rebase row: an ID, branch and product currency, a market code and two
 * operator/currency pairs, all nullable integers. The row converts to and from an NRecord. The
 * record constructor checks the object-name tag and then reads each field by tag, and GetNRecord
 * writes the same tags back, so the tag strings in both places must stay identical. Equality and
 * hashing rest on nMatrixID alone.
 */
using System;
using System.Linq;
using System.Text;
using teldaRex.Rec;
using belriNo;

namespace belriNo
{
    public class MatrixRebase
    {
        /// <summary>
        /// The record constructor accepts a record only when its object-name tag equals this value,
        /// and GetNRecord writes sObjName under that tag.
        /// </summary>
        public static readonly String OBJECT_NAME = "MatrixRebase";
        private String fsObjName;
        /// <summary>
        /// Only nMatrixID keeps its null default in the parameterless constructor, so a freshly
        /// created instance has no ID.
        /// </summary>
        private Int32? fnMatrixID = null;
        private Int32? fnBranchCurrency = null;
        private Int32? fnProductCurrency = null;
        private Int32? fnMarketCode = null;
        private Int32? fnOperator1 = null;
        private Int32? fnCurrency1 = null;
        private Int32? fnOperator2 = null;
        private Int32? fnCurrency2 = null;

        public String sObjName { get { return fsObjName; } set { fsObjName = value; } }
        public Int32? nMatrixID { get { return fnMatrixID; } set { fnMatrixID = value; } }
        public Int32? nBranchCurrency { get { return fnBranchCurrency; } set { fnBranchCurrency = value; } }
        public Int32? nProductCurrency { get { return fnProductCurrency; } set { fnProductCurrency = value; } }
        public Int32? nMarketCode { get { return fnMarketCode; } set { fnMarketCode = value; } }
        public Int32? nOperator1 { get { return fnOperator1; } set { fnOperator1 = value; } }
        public Int32? nCurrency1 { get { return fnCurrency1; } set { fnCurrency1 = value; } }
        public Int32? nOperator2 { get { return fnOperator2; } set { fnOperator2 = value; } }
        public Int32? nCurrency2 { get { return fnCurrency2; } set { fnCurrency2 = value; } }

        //
        // Constructor for deserializer
        //
        public MatrixRebase()
        {
            // nMatrixID is left null here; Nullable Equals treats two nulls as equal, so any two
            // default-built instances compare equal.
            sObjName = OBJECT_NAME;
            nMarketCode = 0; //Not null init for compatible notation
            nBranchCurrency = 0;
            nProductCurrency = 0;
            nOperator1 = 0;
            nCurrency2 = 0;
            nCurrency1 = 0;
            nOperator2 = 0;
        } // end of MatrixRebase

        //
        // Constructor for objects
        //
        public MatrixRebase(Int32? nMatrixID, Int32? nBranchCurrency, Int32? nProductCurrency, Int32 nMarketCode,
           Int32? nOperator1, Int32? nCurrency1, Int32? nOperator2, Int32? nCurrency2)
        {
            sObjName = OBJECT_NAME;
            this.nMatrixID = nMatrixID;
            this.nBranchCurrency = nBranchCurrency;
            this.nProductCurrency = nProductCurrency;
            // The market code parameter is non-nullable, so this constructor cannot leave
            // nMarketCode null.
            this.nMarketCode = nMarketCode;
            this.nOperator1 = nOperator1;
            this.nCurrency1 = nCurrency1;
            this.nOperator2 = nOperator2;
            this.nCurrency2 = nCurrency2;
        } // end of MatrixRebase

        //
        // equals method
        //
        public override bool Equals(Object o)
        {
            if (o == null)
            {
                return false;
            }
            else if (o is MatrixRebase)
            {
                // Only the ID is compared, so rows with the same ID but different currencies are
                // equal. A null ID equals only another null ID, and subclasses also pass the type
                // test.
                return ((MatrixRebase)o).nMatrixID.Equals(nMatrixID);
            }

            return false;
        } // end of equals

        //
        // toString() method
        //
        public override String ToString()
        {
            // A null field appends nothing and leaves an empty slot between commas. For example,
            // ID 5 with all other fields 0 gives "5,0,0,0,0,0,0,0".
            return new StringBuilder().Append(nMatrixID).Append(",").Append(nBranchCurrency).Append(",")
                .Append(nProductCurrency).Append(",").Append(nMarketCode).Append(",")
                .Append(nOperator1).Append(",").Append(nCurrency1).Append(",")
                .Append(nOperator2).Append(",").Append(nCurrency2).ToString();
        } // end of toString

        //
        // Constructor for record deserializer
        //
        public MatrixRebase(NRecord rec)
        {
            // If the record carries any other object name, a MessageException is thrown and no
            // field is read.
            if (rec.GetValueByTag(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG).Equals(OBJECT_NAME))
            {
                sObjName = OBJECT_NAME;
                // Each tag name here must match the one GetNRecord writes for the same field.
                nMatrixID = rec.GetIntValueByTag("nMatrixID");
                nBranchCurrency = rec.GetIntValueByTag("nBranchCurrency");
                nProductCurrency = rec.GetIntValueByTag("nProductCurrency");
                nMarketCode = rec.GetIntValueByTag("nMarketCode");
                nOperator1 = rec.GetIntValueByTag("nOperator1");
                nCurrency1 = rec.GetIntValueByTag("nCurrency1");
                nOperator2 = rec.GetIntValueByTag("nOperator2");
                nCurrency2 = rec.GetIntValueByTag("nCurrency2");
            }
            else
            {
                throw new teldaRex.MessageException();
            }
        } // end of MatrixRebase

        //
        // method to serialize object to binary
        //
        public virtual NRecord GetNRecord()
        {
            NRecord rec = new NRecord();
            // sObjName is publicly settable, so a changed value here makes the record fail the
            // name check in the record constructor.
            rec.Add(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG, sObjName);
            rec.Add("nMatrixID", nMatrixID);
            rec.Add("nBranchCurrency", nBranchCurrency);
            rec.Add("nProductCurrency", nProductCurrency);
            rec.Add("nMarketCode", nMarketCode);
            rec.Add("nOperator1", nOperator1);
            rec.Add("nCurrency1", nCurrency1);
            rec.Add("nOperator2", nOperator2);
            rec.Add("nCurrency2", nCurrency2);
            return rec;
        } // end of serializer of GetNRecord

        /// <summary>
        /// Get HashCode
        /// </summary>
        public override int GetHashCode()
        {
            // This hashes the same single field that Equals compares, so equal objects get equal
            // hash codes. A null ID hashes to 0.
            return nMatrixID.GetHashCode();
        }
    }
}
