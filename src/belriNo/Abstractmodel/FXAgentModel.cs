using System;
using System.Collections.Generic;

namespace belriNo.Abstractmodel
{
    public class FXAgentModel
    {
        public static readonly string OBJECT_NAME = "FXAgent";

        private string _sObjName;
        /**object name */
        public string sObjName
        {
            get { return _sObjName; }
            set { _sObjName = value; }
        }

        private System.Nullable<int> _nBranchCode ;
        /**fx mfees branchcode */
        public System.Nullable<int> nBranchCode
        {

            get { return _nBranchCode; }
            set { _nBranchCode = value; }
        }

        private string _sAgentCode;
        /**fx mfees uniq code */
        public string sAgentCode
        {

            get { return _sAgentCode; }
            set { _sAgentCode = value; }
        }
        private string _sLoginID;
        /**fx mfees terminal login setting */
        public string sLoginID
        {
            get { return _sLoginID; }
            set{_sLoginID = value;}
        }

        private Dictionary<string, Object> _agentParameters;
        public Dictionary<string, Object> agentParameters
        {
            get { return _agentParameters; }
            set { _agentParameters = value; }
        }

        public override bool Equals(object obj)
        {
            // `==` here is reference equality, so the same instance is equal even when its code is
            // null.
            if (this == obj)
            {
                return true;
            }
            // Equality rests only on the agent code; name, branch, login and parameters are
            // ignored. A null code on either side compares without throwing.
            return obj is FXAgentModel && string.Equals(((FXAgentModel)obj).sAgentCode, sAgentCode);
        }

        public override string ToString()
        {
            return sAgentCode;
        }

        /// <summary>
        /// The hash comes from the agent code to match Equals, so the code must not change while
        /// the agent sits in a dictionary or set.
        /// </summary>
        public override int GetHashCode()
        {
            return sAgentCode.GetHashCode();
        }

        public virtual string GetObjName()
        {
            return sObjName;
        }
    }
}
