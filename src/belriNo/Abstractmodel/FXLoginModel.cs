/*
 * Holds the details of one login session: the login and session IDs, the user and branch, the role
 * flags, the server time and time zone, the 2FA settings and an error type. Callers set each value
 * through plain get/set properties, with no checks. Equals, GetHashCode and ToString all use only
 * sLoginID, so two objects with the same login ID match even when every other field differs.
 */
using belriNo.Abstractmodel;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
/// <summary>
/// Description : Login object
/// </summary>

namespace belriNo.Abstractmodel
{
    public class FXLoginModel 
    {
        public const int CS_AGENT_GROUP_TYPE = 27;

        public const int ERROR_LOGIN_AGENT_TYPE = 0;
        public const int ERROR_LOGIN_CS_TYPE = 1;
        public const int ERROR_LOGIN_DSCS_TYPE = 2;

        public static readonly string OBJECT_NAME = "FXLogin";

        #region Variables Declaration

        private String sObjName_;
        private String sLoginID_;
        /// <summary>
        /// These fields are nullable and start as null, so "never set" can be told apart from a
        /// real 0 or false value.
        /// </summary>
        private int? nLoginStatus_ = null;
        private String sSessionID_;
        private bool? bAgent_ = null;
        private bool? bDealer_ = null;
        private String sUserCode_;
        private int? nBranchCode_ = null;
        private String sFirstName_;
        private String sLastName_;
        private String sBranchCompanyName_;
        private String sBranchCurrency_;
        private int? nSecurityStatus_ = null;
        private int? nAgentGroupType_ = null;
        /// <summary>
        /// Null until a caller assigns a list, and its items are untyped objects.
        /// </summary>
        private List<Object> clientList_;
        private long? serverGMT_;
        private String serverTimeZone_;
        private DateTime? dtCurrentTrade_ = null;

        private int? n2FAMode_;
        private String sOTPSecret_;

        /// <summary>
        /// Nullable, so an unset value differs from ERROR_LOGIN_AGENT_TYPE, which is 0.
        /// </summary>
        private int? nErrorLoginType_ = null;

        #endregion

        #region Properties

        public string sObjName { get => sObjName_; set => sObjName_ = value; }
        public string sLoginID { get => sLoginID_; set => sLoginID_ = value; }
        public int? nLoginStatus { get => nLoginStatus_; set => nLoginStatus_ = value; }
        public string sSessionID { get => sSessionID_; set => sSessionID_ = value; }
        public bool? bAgent { get => bAgent_; set => bAgent_ = value; }
        public bool? bDealer { get => bDealer_; set => bDealer_ = value; }
        public string sUserCode { get => sUserCode_; set => sUserCode_ = value; }
        public int? nBranchCode { get => nBranchCode_; set => nBranchCode_ = value; }
        public string sFirstName { get => sFirstName_; set => sFirstName_ = value; }
        public string sLastName { get => sLastName_; set => sLastName_ = value; }
        public string sBranchCompanyName { get => sBranchCompanyName_; set => sBranchCompanyName_ = value; }
        public string sBranchCurrency { get => sBranchCurrency_; set => sBranchCurrency_ = value; }
        public int? nSecurityStatus { get => nSecurityStatus_; set => nSecurityStatus_ = value; }
        public int? nAgentGroupType { get => nAgentGroupType_; set => nAgentGroupType_ = value; }
        public List<object> clientList { get => clientList_; set => clientList_ = value; }

        public long? serverGMT { get => serverGMT_; set => serverGMT_ = value; }
        public string serverTimeZone { get => serverTimeZone_; set => serverTimeZone_ = value; }
        public DateTime? dtCurrentTrade { get => dtCurrentTrade_; set => dtCurrentTrade_ = value; }

         

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Checks reference identity first. Then `is` rejects null and other types. Only then are
        /// the login IDs compared, and that comparison needs a non-null sLoginID on obj.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;

            if (!(obj is FXLoginModel))
                return false;

            return ((FXLoginModel)obj).sLoginID.Equals(this.sLoginID);
        }

        /// <summary>
        /// Returns the login ID, which is null if it was never set.
        /// </summary>
        public override string ToString()
        {
            return sLoginID;
        }

        /// <summary>
        /// Hashes the same field Equals compares, so equal objects share a hash code. It needs
        /// sLoginID to be set.
        /// </summary>
        public override int GetHashCode()
        {
            return sLoginID.GetHashCode();
        }

        #endregion

        #region Custom Public & Private Methods

        /// <summary>
        /// Returns the per-instance sObjName, not the static OBJECT_NAME. A subclass can override
        /// this to supply its own name.
        /// </summary>
        public virtual string GetObjName()
        {
            return this.sObjName;            
        }

        #endregion

        /// <summary>
        /// The 2FA mode and the OTP secret are not read anywhere else in this class.
        /// </summary>
        public int? n2FAMode { get => n2FAMode_; set => n2FAMode_ = value; }
        public string sOTPSecret { get => sOTPSecret_; set => sOTPSecret_ = value; }

        public int? nErrorLoginType { get => nErrorLoginType_; set => nErrorLoginType_ = value; }

        /// <summary>
        /// An auto-property, kept apart from the explicit backing-field pattern used above.
        /// </summary>
        public string sSystemType { get; set; }
    }
}
