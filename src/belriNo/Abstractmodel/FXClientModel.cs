/*
 * Holds one FX client's account record (codes, login, names, status, margin flags, an agent
 * password, a parameter dictionary and a set of change values with a timestamp) as properties that
 * store and return exactly what is assigned, with no validation and no links between fields.
 * Identity rests on sLoginID: Equals and GetHashCode both use it, so instances behave consistently
 * as set members or dictionary keys, while sClientCode is only what ToString shows. Nullable types
 * let every scalar field report that it was never set.
 */
using System;
using System.Collections.Generic;

namespace belriNo.Abstractmodel
{
    public class FXClientModel
    {
        /// <summary>
        /// Unlike the discount model's static name, this is an instance field read through each
        /// object; GetObjName still returns sObjName, not this value.
        /// </summary>
        public readonly string OBJECT_NAME = "FXClient";
        string _sObjName, _sClientCode;
        int? _nBranchCode, _nClientStatusType,
         _nChgDetails;
        string _sAgentCode;
        string _sLoginID;
        string _sFirstName, _sLastName;
        Boolean? _bAutoMargin;
        /// <summary>
        /// Starts as an array holding one space character rather than null, so a fresh model has a
        /// non-null password; the property hands out this same array, so a caller writing into it
        /// changes the stored value.
        /// </summary>
        char[] _sAgentPassword = new char[] { ' ' }; 
        /// <summary>
        /// Has no initializer, so it is null until a dictionary is assigned; readers must check
        /// before indexing.
        /// </summary>
        Dictionary<string, object> _clientParameters;
        /// <summary>
        /// These change values, with _dtChgTimestamp, are stored and returned as given; nothing in
        /// this class increments, compares or resets them.
        /// </summary>
        long? _nChgDiscount, _nChgAccount, _nChgProductParam, _nChgOrder, _nChgOrderSettle, _nChgLimitOpen, _nChgLimitSettle;
        DateTime? _dtChgTimestamp;
        bool? _bFreeMargin;
        bool? _bLite;
        /// <summary>
        /// Load a FxClient Data Structure
        /// </summary>
        public FXClientModel()
        {
        }

        #region Properties
        public string sObjName
        {
            set
            {
                _sObjName = value;
            }
            get
            {
                return _sObjName;
            }
        }
        public string sClientCode
        {
            set
            {
                _sClientCode = value;
            }
            get
            {
                return _sClientCode;
            }
        }

        public int? nBranchCode
        {
            set
            {
                _nBranchCode = value;
            }
            get
            {
                return _nBranchCode;
            }
        }
        public string sAgentCode
        {
            set
            {
                _sAgentCode = value;
            }
            get
            {
                return _sAgentCode;
            }
        }
        
        public string sLoginID
        {
            set
            {
                _sLoginID = value;
            }
            get
            {
                return _sLoginID;
            }
        }        
        public string sFirstName
        {
            set
            {
                _sFirstName = value;
            }
            get
            {
                return _sFirstName;
            }
        }
        public string sLastName
        {
            set
            {
                _sLastName = value;
            }
            get
            {
                return _sLastName;
            }
        }
        public int? nClientStatusType
        {
            set
            {
                _nClientStatusType = value;
            }
            get
            {
                return _nClientStatusType;
            }
        }

        /// <summary>
        /// Three-state flag: null means unset, which is distinct from false; bFreeMargin and bLite
        /// follow the same rule.
        /// </summary>
        public Boolean? bAutoMargin
        {
            set
            {
                _bAutoMargin = value;
            }
            get
            {
                return _bAutoMargin;
            }
        }
        /// <summary>
        /// The setter stores the caller's array itself, not a copy, so later edits by the caller
        /// show through the model.
        /// </summary>
        public char[] sAgentPassword
        {
            set
            {
                _sAgentPassword = value;
            }
            get
            {
                return _sAgentPassword;
            }
        }
        /// <summary>
        /// The getter returns the live dictionary, so entries added through it change this model's
        /// parameters.
        /// </summary>
        public Dictionary<string, object> clientParameters
        {
            set
            {
                _clientParameters = value;
            }
            get
            {
                return _clientParameters;
            }
        }
        public long? nChgDiscount
        {
            set
            {
                _nChgDiscount = value;
            }
            get
            {
                return _nChgDiscount;
            }
        }
        public long? nChgAccount
        {
            set
            {
                _nChgAccount = value;
            }
            get
            {
                return _nChgAccount;
            }
        }
        public long? nChgProductParam
        {
            set
            {
                _nChgProductParam = value;
            }
            get
            {
                return _nChgProductParam;
            }
        }
        public long? nChgOrder
        {
            set
            {
                _nChgOrder = value;
            }
            get
            {
                return _nChgOrder;
            }
        }
        public long? nChgOrderSettle
        {
            set
            {
                _nChgOrderSettle = value;
            }
            get
            {
                return _nChgOrderSettle;
            }
        }
        public long? nChgLimitOpen
        {
            set
            {
                _nChgLimitOpen = value;
            }
            get
            {
                return _nChgLimitOpen;
            }
        }
        public long? nChgLimitSettle
        {
            set
            {
                _nChgLimitSettle = value;
            }
            get
            {
                return _nChgLimitSettle;
            }
        }
        public DateTime? dtChgTimestamp
        {
            set
            {
                _dtChgTimestamp = value;
            }
            get
            {
                return _dtChgTimestamp;
            }
        }
        public bool? bFreeMargin
        {
            set
            {
                _bFreeMargin = value;
            }
            get
            {
                return _bFreeMargin;
            }
        }
        public bool? bLite
        {
            set
            {
                _bLite = value;
            }
            get
            {
                return _bLite;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Equality is decided by login ID, and the hash below uses login ID as well, so clients
        /// that are equal here hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            // There is no reference-equality shortcut; the same instance still returns true
            // because its login ID equals itself.
            FXClientModel oModel = obj as FXClientModel;

            if (oModel == null)
            {
                return false;
            }
            // Login IDs are compared by value; two unset login IDs count as equal.
            return string.Equals(oModel.sLoginID, this.sLoginID);
        }

        /// <summary>
        /// Shows the client code while identity rests on login ID, so two equal clients can print
        /// differently and two with the same printed code can be unequal.
        /// </summary>
        public override string ToString()
        {
            return this.sClientCode;
        }

        public override int GetHashCode()
        {
            // Hashes the login ID, matching Equals; an unset login ID hashes to zero.
            return this.sLoginID == null ? 0 : this.sLoginID.GetHashCode();
        }
        public virtual string GetObjName()
        {
            return sObjName;
        }
        #endregion
    }
}
