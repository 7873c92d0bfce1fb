/*
 * Holds one dealer login record as settable nullable fields, with no validation or logic between
 * them. Identity rests on the dealer username alone: Equals, GetHashCode and ToString all read
 * sDealerUsername. Two records with the same username but different sessions or branches therefore
 * count as the same object in sets and dictionary keys.
 */
using System;

namespace belriNo.Abstractmodel
{
	public class FXDealerLoginModel
	{
	   
		/// <summary>
		/// Fixed type name shared by all instances, separate from the per-instance sObjName, which
		/// this class never fills in itself.
		/// </summary>
		public static readonly string OBJECT_NAME = "FXDealerLogin";
        private string _sObjName;
        private int? _nBranchCode;
        private string _sDealerUsername;
        private int? _nLoginStatus;
        private string _sSessionID;
        private string _sFirstName;
        private string _sLastName;
        private string _sBranchName;
        private int? _nSecurityStatus;
        private long? _serverGMT;
        private string _serverTimeZone;
        private System.DateTime? _dtCurrentTrade;

		public string sObjName
        {
		    get{ return this._sObjName; }
		    set{ this._sObjName=value; }
        }
		public int? nBranchCode
        {
		    get{ return this._nBranchCode; }
		    set{ this._nBranchCode=value; }
        }
		public string sDealerUsername
        {
		    get{ return this._sDealerUsername; }
		    set{ this._sDealerUsername=value; }
        }
		public int? nLoginStatus
        {
		    get{ return this._nLoginStatus; }
		    set{ this._nLoginStatus=value; }
        }
		public string sSessionID
        {
		    get{ return this._sSessionID; }
		    set{ this._sSessionID=value; }
        }
		public string sFirstName
        {
		    get{ return this._sFirstName; }
		    set{ this._sFirstName=value; }
        }
		public string sLastName
        {
		    get{ return this._sLastName; }
		    set{ this._sLastName=value; }
        }
		public string sBranchName
        {
		    get{ return this._sBranchName; }
		    set{ this._sBranchName=value; }
        }
		public int? nSecurityStatus
        {
		    get{ return this._nSecurityStatus; }
		    set{ this._nSecurityStatus=value; }
        }
		public long? serverGMT
        {
		    get{ return this._serverGMT; }
		    set{ this._serverGMT=value; }
        }
		public string serverTimeZone
        {
		    get{ return this._serverTimeZone; }
		    set{ this._serverTimeZone=value; }
        }
		public System.DateTime? dtCurrentTrade
        {
		    get{ return this._dtCurrentTrade; }
		    set{ this._dtCurrentTrade=value; }
        }

        /// <summary>
        /// Reference equality short-circuits first. Otherwise only the usernames are compared, with
        /// ordinal case-sensitive string equality, so the other fields never affect the result.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            if (obj is FXDealerLoginModel && ((FXDealerLoginModel)obj).sDealerUsername.Equals(this.sDealerUsername))
                return true;
            return false;
        }

        public override string ToString()
        {
            return this.sDealerUsername;
        }

        /// <summary>
        /// Hashes the same single field that Equals compares, so equal records land in the same
        /// bucket. The username must be set before the record is hashed.
        /// </summary>
        public override int GetHashCode()
        {
            return this.sDealerUsername.GetHashCode();
        }

        /// <summary>
        /// Returns the instance field, not OBJECT_NAME, and is virtual so a derived type can supply
        /// its own name.
        /// </summary>
        public virtual string GetObjName()
        {
            return this.sObjName;
        }

    }//end class
}//end namespace
