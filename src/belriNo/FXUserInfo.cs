/*
 * Carries a logged-in user's session details: identity, agent and dealer flags, branch, server
 * time, two-factor mode and secret, system type, and login and security status. The FXLogin
 * constructor copies these fields straight from a login result. The parameterless constructor
 * leaves everything at its default except nLoginStatusType, which it sets to -1. Security status
 * is stored as a nullable value behind a protected property and exposed read-only as an int, with
 * null turned into NUMBER_.MINUS_ONE.
 */
namespace belriNo
{
	using belriNo.Abstractmodel;
    using System;

	public class FXUserInfo
	{
		#region Properties
		public string sLoginID
		{
			get
			{
				return this._sLoginID;
			}
			set
			{
				this._sLoginID = value;
			}
		}
		private string _sLoginID;

		public bool bAgent
		{
			get
			{
				return this._bAgent;
			}
			set
			{
				this._bAgent = value;
			}
		}
		private bool _bAgent;

		public bool bDealer
		{
			get
			{
				return this._bDealer;
			}
			set
			{
				this._bDealer = value;
			}
		}
		private bool _bDealer;

		public string sUserCode
		{
			get
			{
				return this._sUserCode;
			}
			set
			{
				this._sUserCode = value;
			}
		}
		private string _sUserCode;

		public string sFirstName
		{
			get
			{
				return this._sFirstName;
			}
			set
			{
				this._sFirstName = value;
			}
		}
		private string _sFirstName;

		public string sLastName
		{
			get
			{
				return this._sLastName;
			}
			set
			{
				this._sLastName = value;
			}
		}
		private string _sLastName;

		public string sBranchCompanyName
		{
			get
			{
				return this._sBranchCompanyName;
			}
			set
			{
				this._sBranchCompanyName = value;
			}
		}
		private string _sBranchCompanyName;

		public string sBranchCurrency
		{
			get
			{
				return this._sBranchCurrency;
			}
			set
			{
				this._sBranchCurrency = value;
			}
		}
		private string _sBranchCurrency;

		/**
		 * 최초값 null
		 * 1: 암호미설정 on
		 * 2: 사유코드 on
		 */
		protected int? _nSecurityStatus
		{
			get
			{
				return this.nSecurityStatusInternal;
			}
			set
			{
				this.nSecurityStatusInternal = value;
			}
		}
		/// <summary>
		/// Null until assigned, which happens through the protected property, either in the FXLogin
		/// constructor or in a derived class.
		/// </summary>
		private int? nSecurityStatusInternal;

		/// <summary>
		/// Read-only for outside callers; only this class and derived classes can change the
		/// status.
		/// </summary>
		public int nSecurityStatus
		{
			get
			{
				// Checked before the cast because casting a null int? throws
				// InvalidOperationException.
				if(this._nSecurityStatus != null)
				{
					return (int)this._nSecurityStatus;
				}
				else
				{
					return NUMBER_.MINUS_ONE;
				}
			}
		}

		/**
		 * Server 현재 Date Time (당일비밀번호에 사용)
		 */
		public long? serverGMT
		{
			get
			{
				return this.serverGMTInternal;
			}
			set
			{
				this.serverGMTInternal = value;
			}
		}
		private long? serverGMTInternal;

		/**
		 * 화면 표시용 TimeZone
		 * EST, KST, GMT
		 */
		public string serverTimeZone
		{
			get
			{
				return this.serverTimeZoneInternal;
			}
			set
			{
				this.serverTimeZoneInternal = value;
			}
		}
		string serverTimeZoneInternal;

		/**
		 * 이중인증 모드
		 */
		public int? n2FAMode
		{
			get { return this.n2FAModeInternal; }
			set { this.n2FAModeInternal = value; }
		}
		private int? n2FAModeInternal;

		/**
		 * 이중인증 SECRET
		 */
		public string sOTPSecret
		{
			get { return this.sOTPSecretInternal; }
			set { this.sOTPSecretInternal = value; }
		}
		private string sOTPSecretInternal;

		/// <summary>
		/// The system type of the login (ControlManager.SYSTEM_TYPE_FX or SYSTEM_TYPE_MM).
		/// </summary>
		public string sSystemType { get; set; }

		/// <summary>
		/// Still assigned by the FXLogin constructor, so it carries the login's current trade date.
		/// </summary>
		[Obsolete]
		public DateTime? serverTradeDate
		{
			get
			{
				return this.serverTradeDateInternal;
			}
			set
			{
				this.serverTradeDateInternal = value;
			}
		}
		private DateTime? serverTradeDateInternal;

        public int? nLoginStatusType
        {
            get
            {
                return this.nLoginStatusTypeInternal;
            }
            set
            {
                this.nLoginStatusTypeInternal = value;
            }
        }
        private int? nLoginStatusTypeInternal;
		#endregion

		/// <summary>
		/// Returns the same value as the bAgent property.
		/// </summary>
		public bool IsAgent()
		{
			return bAgent;
		}

		#region Initialization
		public FXUserInfo(){
            // The FXLogin constructor does not chain to this one, so -1 is set only here.
            this.nLoginStatusType = -1;
        }

		/// <summary>
		/// login must not be null, because it is dereferenced on the first line.
		/// </summary>
		public FXUserInfo(FXLogin login)
		{
			// The error login type is copied only for status NUMBER_.TWELVE or 17. Otherwise
			// nLoginStatusType stays null rather than -1.
			if(login.nLoginStatus == NUMBER_.TWELVE || login.nLoginStatus == 17)
			{
				this.nLoginStatusType = login.nErrorLoginType;
			}

			// Copied as is, so when the login supplies no status, nSecurityStatus reports
			// NUMBER_.MINUS_ONE.
			this._nSecurityStatus = login.nSecurityStatus;

			this.serverTradeDate = login.dtCurrentTrade;
			this.serverGMT = login.serverGMT;
			this.serverTimeZone = login.serverTimeZone;

			this.sLoginID = login.sLoginID;
			this.sUserCode = login.sUserCode;
			this.sFirstName = login.sFirstName;
			this.sLastName = login.sLastName;
			// If these login flags are nullable bools, these casts throw when either one is null.
			this.bAgent = (bool)login.bAgent;
			this.bDealer = (bool)login.bDealer;
			this.sBranchCompanyName = login.sBranchCompanyName;
			this.sBranchCurrency = login.sBranchCurrency;
			this.n2FAMode = login.n2FAMode;
			this.sOTPSecret = login.sOTPSecret;
			this.sSystemType = login.sSystemType;
		}
		#endregion
	}
}
