/*
 * Holds one matrix entry of nullable integer codes (a matrix ID, branch and product currencies, a
 * market code and two operator/currency pairs) and converts it to and from an NRecord. The record
 * form carries an object-name tag, which the record constructor checks before it reads the named
 * integer fields. GetNRecord and MatrixPL(NRecord) therefore round-trip over the same tag names.
 * Identity rests on nMatrixID alone: Equals and GetHashCode both use it, while the other fields
 * only travel with the entry.
 */
using teldaRex;
using teldaRex.Rec;
using System;
using System.Linq;
using System.Text;

namespace belriNo
{
    public class MatrixPL
    {
        /// <summary>
        /// Written into every record under the object-name tag and required back by the record
        /// constructor, so changing it stops records written with the old value from being read.
        /// </summary>
        public static readonly string OBJECT_NAME = "MatrixPL";

        private string _object_name;
        private int? _nMatrixID;
        private int? _nBranchCurrency;
        private int? _nProductCurrency;
        private int? _nMarketCode;
        private int? _nOperator1;
        private int? _nCurrency1;
        private int? _nOperator2;
        private int? _nCurrency2;

        public string sObjName
        {
            get { return _object_name; }
            set { _object_name = value; }
        }
        public int? nMatrixID
        {
            get { return _nMatrixID; }
            set { _nMatrixID = value; }
        }

        /// <summary>
        /// Branch Currency
        /// </summary>
        public int?   nBranchCurrency
        {
            get { return _nBranchCurrency; }
            set { _nBranchCurrency = value; }
        }

        /// <summary>
        /// Product Currency
        /// </summary>
        public int?   nProductCurrency
        {
            get { return _nProductCurrency; }
            set { _nProductCurrency = value; }
        }

        public int? nMarketCode
        {
            get { return _nMarketCode; }
            set { _nMarketCode = value; }
        }

        public int? nOperator1
        {
            get { return _nOperator1; }
            set { _nOperator1 = value; }
        }

        public int? nCurrency1
        {
            get { return _nCurrency1; }
            set { _nCurrency1 = value; }
        }

        public int? nOperator2
        {
            get { return _nOperator2; }
            set { _nOperator2 = value; }
        }

        public int? nCurrency2
        {
            get { return _nCurrency2; }
            set { _nCurrency2 = value; }
        }


        /// <summary>
        /// Sets every code to zero but leaves nMatrixID null, so two entries built this way compare
        /// equal and share a hash code.
        /// </summary>
        public MatrixPL()
        {
            sObjName	= OBJECT_NAME;
            nBranchCurrency = 0;
            nProductCurrency = 0;
            nMarketCode = 0;
            nOperator1 = 0;
            nCurrency1 = 0;
            nOperator2 = 0;
            nCurrency2 = 0;
        }
       
        /// <summary>
        /// Copies each argument as given, nulls included; unlike the parameterless constructor it
        /// does not turn a missing code into zero.
        /// </summary>
        public MatrixPL(int? nMatrixID
                ,int? nBranchCurrency
                ,int? nProductCurrency
                ,int? nMarketCode
                ,int? nOperator1
                ,int? nCurrency1
                ,int? nOperator2
                ,int? nCurrency2)
        {
            sObjName = OBJECT_NAME;

            this.nMatrixID = nMatrixID;

            this.nBranchCurrency = nBranchCurrency;
            this.nProductCurrency = nProductCurrency;
            this.nMarketCode = nMarketCode;
            this.nOperator1 = nOperator1;
            this.nCurrency1 = nCurrency1;
            this.nOperator2 = nOperator2;
            this.nCurrency2 = nCurrency2;
        }


        /// <summary>
        /// Compares only nMatrixID, so entries with the same ID but different currencies or
        /// operators are equal. Two null IDs also count as equal, because a null Nullable matches a
        /// null argument.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o != null && o is MatrixPL)
            {
                int? id = ((MatrixPL)o).nMatrixID;
                return id.Equals(this.nMatrixID);
            }
            return false;

        }
        /// <summary>
        /// Writes the eight fields in declaration order with commas between them. A null field
        /// appends nothing, so a default-built entry prints as ",0,0,0,0,0,0,0".
        /// </summary>
        public override string ToString()
        {
            return new StringBuilder()
                .Append(this.nMatrixID).Append(",")
                .Append(this.nBranchCurrency).Append(",")
                .Append(this.nProductCurrency).Append(",")
                .Append(this.nMarketCode).Append(",")
                .Append(this.nOperator1).Append(",")
                .Append(this.nCurrency1).Append(",")
                .Append(this.nOperator2).Append(",")
                .Append(this.nCurrency2).ToString();
        }

        /// <summary>
        /// Throws MessageException unless the record's object-name tag equals OBJECT_NAME, which
        /// keeps a record of another type, such as a MatrixPLKey record, from being read as a
        /// matrix entry.
        /// </summary>
        public MatrixPL(NRecord rec)
        {
            if (((string)rec.GetValueByTag(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG)).Equals(OBJECT_NAME))
            {
                sObjName = OBJECT_NAME;
                nMatrixID = rec.GetIntValueByTag("nMatrixID");
                nBranchCurrency = rec.GetIntValueByTag("nBranchCurrency");
                nProductCurrency = rec.GetIntValueByTag("nProductCurrency");
                nMarketCode = rec.GetIntValueByTag("nMarketCode");
                nOperator1 = rec.GetIntValueByTag("nOperator1");
                nCurrency1 = rec.GetIntValueByTag("nCurrency1");
                nOperator2 = rec.GetIntValueByTag("nOperator2");
                nCurrency2 = rec.GetIntValueByTag("nCurrency2");
            }
            else throw new MessageException();
                
        }

        /// <summary>
        /// Uses the same tag names the record constructor reads. Because sObjName has a public
        /// setter, a record produced after changing it fails that constructor's name check.
        /// </summary>
        public virtual NRecord GetNRecord()
        {
            NRecord rec = new NRecord();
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
        }

        /// <summary>
        /// Hashing uses nMatrixID, the same field Equals compares, so two equal entries
        /// hash alike and a hash set or dictionary will treat them as one.
        /// </summary>
        public override int GetHashCode()
        {
            return nMatrixID.GetHashCode();
        }
        
    }

     
}
