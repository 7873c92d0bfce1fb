/*
 * Holds a rebase lookup key made of branch currency, product currency and market code, converts it
 * to and from an NRecord under the same tag names, and defines equality for use in hashed
 * collections. Which field gets compared depends on this key's own values: a positive product
 * currency makes product the second compared field, otherwise a positive market code does. Hashing
 * uses only the branch currency, which both matching paths compare.
 */
using System;
using System.Collections.Generic;
using teldaRex;
using teldaRex.Rec;

namespace belriNo
{
	public class MatrixRebaseKey
	{
		public static readonly string OBJECT_NAME = "MatrixRebaseKey";

		private string m_sObjName;
		private Int32? m_nBranchCurrency;
		private Int32? m_nProductCurrency;
		private Int32? m_nMarketCode;

		public string sObjName {
			get { return this.m_sObjName; }
			set { this.m_sObjName = value; }
		}

		public Int32? nBranchCurrency {
			get { return this.m_nBranchCurrency; }
			set { this.m_nBranchCurrency = value; }
		}

		public Int32? nProductCurrency {
			get { return this.m_nProductCurrency; }
			set { this.m_nProductCurrency = value; }
		}

		public Int32? nMarketCode {
			get { return this.m_nMarketCode; }
			set { this.m_nMarketCode = value; }
		}

		/// <summary>
		/// All three codes start at zero, so a default key matches no other key until a positive
		/// product or market code is set.
		/// </summary>
		public MatrixRebaseKey()
		{
			this.sObjName = OBJECT_NAME;
			this.nBranchCurrency = 0;
			this.nProductCurrency = 0;
			this.nMarketCode = 0;
		}

		public MatrixRebaseKey(Int32? nBranchCurrency, Int32? nProductCurrency, Int32? nMarketCode)
		{
			this.sObjName = OBJECT_NAME;
			this.nBranchCurrency = nBranchCurrency;
			this.nProductCurrency = nProductCurrency;
			this.nMarketCode = nMarketCode;
		}

		public override int GetHashCode()
		{
			// Nulls count as zero; only the branch currency is hashed, since every match compares it,
			// so branch 2, product 3, market 4 gives 2.
			return this.nBranchCurrency.GetValueOrDefault();
		}

		public override bool Equals(System.Object o)
		{
			if ((o != null) && (o is MatrixRebaseKey))
			{
				MatrixRebaseKey oRebaseKey = (MatrixRebaseKey)o;
				// Product takes priority: with product 3 set, the market code is ignored, so
				// branch 2, product 3, market 4 equals branch 2, product 3, market 9.
				if ((this.nProductCurrency != null) && (this.nProductCurrency.GetValueOrDefault() > 0))
				{
					if (!oRebaseKey.nBranchCurrency.Equals(this.nBranchCurrency))
					{
						return false;
					}
					return oRebaseKey.nProductCurrency.Equals(this.nProductCurrency);
				}

				if ((this.nMarketCode != null) && (this.nMarketCode.GetValueOrDefault() > 0))
				{
					if (!oRebaseKey.nBranchCurrency.Equals(this.nBranchCurrency))
					{
						return false;
					}
					return oRebaseKey.nMarketCode.Equals(this.nMarketCode);
				}

				// Neither code is positive here, so this key matches nothing.
				return false;
			}
			return false;
		}

		public MatrixRebaseKey(NRecord rec)
		{
			// The record must carry this class's object name, else MessageException is thrown;
			// GetNRecord writes that same name and field tags, so its output reads back here.
			if (!string.Equals((string)rec.GetValueByTag(ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG), OBJECT_NAME))
			{
				throw new MessageException();
			}
			this.sObjName = OBJECT_NAME;
			this.nBranchCurrency = rec.GetIntValueByTag("nBranchCurrency");
			this.nProductCurrency = rec.GetIntValueByTag("nProductCurrency");
			this.nMarketCode = rec.GetIntValueByTag("nMarketCode");
		}

		public virtual NRecord GetNRecord()
		{
			NRecord rec = new NRecord();
			rec.Add( ModelConst.BinaryCmd.RETURN_FIELD_OBJECT_NAME_TAG, this.sObjName);
			rec.Add("nBranchCurrency", this.nBranchCurrency);
			rec.Add("nProductCurrency", this.nProductCurrency);
			rec.Add("nMarketCode", this.nMarketCode);
			return rec;
		}
	}
}
