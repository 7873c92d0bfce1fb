/*
 * Holds one client account's figures as read from an NRecord. A protected constructor, callable
 * only from subclasses, copies each tagged value into the nullable property of the same name, and
 * the object then serves as a plain holder. Identity is the client code alone: Equals, GetHashCode
 * and ToString all use sClientCode, while nID and the figures play no part. Every accessor and
 * override is marked NoInlining, so the JIT keeps each one as a separate call.
 */
using jaldaNia;
using System;  
using System.Runtime;  
using System.Runtime.CompilerServices;
using teldaRex.Rec;


namespace belriNo.Abstractmodel
{
    /// <summary>
    /// Object Summary: Client Account Model
    /// </summary>

    public class FXClientAccountModel
    {
        /// <summary>
        /// public class variables   
        /// </summary> 
        public static readonly String OBJECT_NAME = "FXClientAccount";

        /// <summary>The account's ID, which an account update is matched by.</summary>
        public long? nID { get; set; }

        /// <summary>
        /// Builds the account figures from a server record whose tags are the property names.
        /// </summary>
        protected FXClientAccountModel(NRecord rec)
        {
            // Each property is read through the TryGet lookup that matches its type: long for nID,
            // int for nCalcDecimal, timestamp for dtDate, and string or decimal for the rest. No
            // read depends on another, so their order has no effect. A new field needs both a
            // property below and a line here whose tag text matches the property name.
            nID = rec.TryGetLongValueByTag("nID");
            sObjName = rec.TryGetStringValueByTag("sObjName");
            sClientCode = rec.TryGetStringValueByTag("sClientCode");
            dtDate = rec.TryGetTimestampValueByTag("dtDate");
            numCommission = rec.TryGetDecimalValueByTag("numCommission");
            numClientCommission = rec.TryGetDecimalValueByTag("numClientCommission");
            numAgentCommission = rec.TryGetDecimalValueByTag("numAgentCommission");
            numInterest = rec.TryGetDecimalValueByTag("numInterest");
            numPL = rec.TryGetDecimalValueByTag("numPL");
            numFloatingPL = rec.TryGetDecimalValueByTag("numFloatingPL");
            numBalance = rec.TryGetDecimalValueByTag("numBalance");
            numPreBalance = rec.TryGetDecimalValueByTag("numPreBalance");
            numStorageAdjustment = rec.TryGetDecimalValueByTag("numStorageAdjustment");
            numMarginWithdrawal = rec.TryGetDecimalValueByTag("numMarginWithdrawal");
            numMarginDeposit = rec.TryGetDecimalValueByTag("numMarginDeposit");
            numBOE = rec.TryGetDecimalValueByTag("numBOE");
            numEM = rec.TryGetDecimalValueByTag("numEM");
            numNM = rec.TryGetDecimalValueByTag("numNM");
            numDividend = rec.TryGetDecimalValueByTag("numDividend");
            numPerformanceFees = rec.TryGetDecimalValueByTag("numPerformanceFees");
            numPremium = rec.TryGetDecimalValueByTag("numPremium");
            nCalcDecimal = rec.TryGetIntValueByTag("nCalcDecimal");
            sCurrDesc = rec.TryGetStringValueByTag("sCurrDesc");
            sFirstName = rec.TryGetStringValueByTag("sFirstName");
            sLastName = rec.TryGetStringValueByTag("sLastName");
            sBranchName = rec.TryGetStringValueByTag("sBranchName");
            numCustodianFee = rec.TryGetDecimalValueByTag("numCustodianFee");
            numEFP = rec.TryGetDecimalValueByTag("numEFP");
            numEFPPledge = rec.TryGetDecimalValueByTag("numEFPPledge");
            numEFPKeep = rec.TryGetDecimalValueByTag("numEFPKeep");
            numProjectedMargin = rec.TryGetDecimalValueByTag("numProjectedMargin");
            numLockAmount = rec.TryGetDecimalValueByTag("numLockAmount");
            numOptPremium = rec.TryGetDecimalValueByTag("numOptPremium");
            numOptLongFloatingPL = rec.TryGetDecimalValueByTag("numOptLongFloatingPL");
            numOptShortFloatingPL = rec.TryGetDecimalValueByTag("numOptShortFloatingPL");
            numOptNM = rec.TryGetDecimalValueByTag("numOptNM");
            numOptShortBinaryPayout = rec.TryGetDecimalValueByTag("numOptShortBinaryPayout");
            numOptShortBinaryFloatingPL = rec.TryGetDecimalValueByTag("numOptShortBinaryFloatingPL");
            numCredit = rec.TryGetDecimalValueByTag("numCredit");
            numSettlementLimit = rec.TryGetDecimalValueByTag("numSettlementLimit");
        }

        /// <summary>
        /// Properties from here down to sBranchName have public setters, so code outside the class
        /// can overwrite values the record supplied. Nothing in this class recomputes or checks
        /// them afterwards.
        /// </summary>
        public string sObjName {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string sClientCode {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public DateTime? dtDate {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numCommission {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numClientCommission {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numAgentCommission {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numInterest {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numPL {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numFloatingPL {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numBalance {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numPreBalance {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numStorageAdjustment {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numMarginWithdrawal {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numMarginDeposit {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numBOE {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numEM {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numNM {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numDividend {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numPerformanceFees {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numPremium {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public int? nCalcDecimal {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string sCurrDesc {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string sFirstName {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string sLastName {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public string sBranchName {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		/// <summary>
		/// From numCustodianFee on, setters are protected, so after construction only this class
		/// and its subclasses can change these figures.
		/// </summary>
		public decimal? numCustodianFee {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		public decimal? numEFP {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		public decimal? numEFPPledge {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		public decimal? numEFPKeep {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		public decimal? numProjectedMargin {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		public decimal? numLockAmount {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		public decimal? numOptPremium {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		public decimal? numOptLongFloatingPL {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		public decimal? numOptShortFloatingPL {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		/// <summary>
		/// Unlike its neighbours in this group, numOptNM keeps a public setter, so outside code can
		/// replace it the same way as the earlier figures.
		/// </summary>
		public decimal? numOptNM {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] set; }
		public decimal? numOptShortBinaryPayout {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		public decimal? numOptShortBinaryFloatingPL {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		public decimal? numCredit {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
		public decimal? numSettlementLimit {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(Object obj)
        {
            // The == here compares references, because Object's operator applies to these
            // operands. An instance is therefore equal to itself without sClientCode being read at
            // all.
            if(this == obj)
            {
                return true;
            }
    
            // Any other object is equal only when it is an FXClientAccountModel, including a
            // subclass instance, whose sClientCode matches this one by ordinal string comparison.
            // A null or another type gives false. Example: two models built from records with nID
            // 1 and nID 2 but the same sClientCode "C1" compare equal.
            return ((obj is FXClientAccountModel) && (obj as FXClientAccountModel).sClientCode.Equals( sClientCode ));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Returns only the client code, so logging or displaying the model shows that value
            // alone. A model whose code is null yields null here.
            return sClientCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Hashes the same field that Equals compares, so equal models land in the same bucket.
            // Because sClientCode has a public setter, changing it while the model is a key in a
            // dictionary or a member of a hash set leaves it filed under its old hash, where
            // lookups no longer find it.
            return sClientCode.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GetObjName()
        {
            // Returns the sObjName the record supplied rather than the OBJECT_NAME constant.
            // Because the method is virtual, a subclass can return a name of its own instead.
            return sObjName;
        }

    }
}
