/*
 * Holds one branch's security settings, identified by the pair of branch code and type string.
 * Equals compares that pair, and ToString renders it as "code(type)". GetHashCode hashes the
 * ToString text, so objects that are equal always get the same hash. The constructor stamps
 * sObjName with the shared OBJECT_NAME constant. All other values are plain stored numbers with no
 * logic of their own.
 */
namespace belriNo
{
    using System;

	public class FXSecuritySetting
	{
        /// <summary>
        /// Only sObjName is set here, so the branch code and every numeric setting start at 0 and
        /// sType starts as null until a caller assigns them.
        /// </summary>
        public FXSecuritySetting()
        {
            this.sObjName = OBJECT_NAME;
        }

		public override bool Equals(object obj)
		{
			// The type test runs first so the casts below cannot throw, and a null argument fails
			// the test and returns false.
			if (obj is FXSecuritySetting == false)
				return false;

            // Same reference is equal without comparing fields.
            if (this == obj)
            {
                return true;
            }

            // Branch codes must match first. The static string.Equals then tolerates null on
            // either side, so two null types count as equal. For example, 5/"A" against 5/"A" is
            // true, while 5/"A" against 5/"B" is false.
            if (this.nBranchCode.Equals((((FXSecuritySetting)obj)).nBranchCode))
            {
                return string.Equals((((FXSecuritySetting)obj)).sType, this.sType);

            }

			return false;
		}

        public override string ToString()
        {
            // Branch 12 with type "FX" gives "12(FX)", and a null type gives "12()".
            return this.nBranchCode + "(" + this.sType + ")";
        }

        public override int GetHashCode()
        {
            // Hashing the same two fields that Equals uses keeps hashing consistent. Changing
            // nBranchCode or sType while the object sits in a hashed collection changes its hash.
            return this.ToString().GetHashCode();
        }

        /// <summary>
        /// Shared by every instance and copied into sObjName by the constructor.
        /// </summary>
        public static readonly string OBJECT_NAME = "FXSecuritySetting";

        #region Properites

        public string sObjName
        {
            get
            {
                return this._sObjName;
            }
            set
            {
                this._sObjName = value;
            }
        }
        private string _sObjName;

        public int nBranchCode
        {
            get
            {
                return this._nBranchCode;
            }
            set
            {
                this._nBranchCode = value;
            }
        }
        private int _nBranchCode;

        public string sType
        {
            get
            {
                return this._sType;
            }
            set
            {
                this._sType = value;
            }
        }
        private string _sType;

        /// <summary>
        /// This and the settings below are stored as given without range checks, and none of them
        /// takes part in Equals or GetHashCode.
        /// </summary>
        public int nLoginFailLock
        {
            get
            {
                return this._nLoginFailLock;
            }
            set
            {
                this._nLoginFailLock = value;
            }
        }
        private int _nLoginFailLock;

        public int nPasswordAgeDay
        {
            get
            {
                return this._nPasswordAgeDay;
            }
            set
            {
                this._nPasswordAgeDay = value;
            }
        }
        private int _nPasswordAgeDay;

        public int nPasswordRemindDay
        {
            get
            {
                return this._nPasswordRemindDay;
            }
            set
            {
                this._nPasswordRemindDay = value;
            }
        }
        private int _nPasswordRemindDay;

        public int nPasswordMinLength
        {
            get
            {
                return this._nPasswordMinLength;
            }
            set
            {
                this._nPasswordMinLength = value;
            }
        }
        private int _nPasswordMinLength;

        public int nPasswordKeep
        {
            get
            {
                return this._nPasswordKeep;
            }
            set
            {
                this._nPasswordKeep = value;
            }
        }
        private int _nPasswordKeep;

        public int nPasswordDisabled
        {
            get
            {
                return this._nPasswordDisabled;
            }
            set
            {
                this._nPasswordDisabled = value;
            }
        }
        private int _nPasswordDisabled;

        /// <summary>
        /// 0 when the agent password is checked at login (a security status of -1 or -4 then asks
        /// for a new agent password).
        /// </summary>
        public int nAgentPwdCheck
        {
            get
            {
                return this._nAgentPwdCheck;
            }
            set
            {
                this._nAgentPwdCheck = value;
            }
        }
        private int _nAgentPwdCheck;

        #endregion
	}
}
