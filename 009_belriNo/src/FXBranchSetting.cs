using System;
using System.Collections.Generic;
using teldaRex.Rec;
using belriNo.Abstractmodel;

namespace belriNo
{
	public class FXBranchSetting : FXBranchSettingModel
	{
		public virtual Dictionary<String, Object> GetBranchParameters() {
			return branchParameters;
		}
		/// <summary>
		/// Parameter values are expected to be strings. A non-string value throws on the cast.
		/// </summary>
		public virtual bool IsMultiAgent() {
			
			if(!branchParameters.ContainsKey("nMultiAgent"))
				return false;

			// Only the exact string "1" turns the flag on. A missing key counts as off.
			return ((String)branchParameters["nMultiAgent"]).Equals("1");
		}
		public virtual bool IsRealtimeExchangeRate() {
			
			if(!branchParameters.ContainsKey("nRealtimeExchangeRate"))
				return false;
			
			return ((String)branchParameters["nRealtimeExchangeRate"]).Equals("1");
		}

		
		/// <summary>
		/// Determines whether this instance is enable SLTP.
		/// 
		/// </summary>
		/// <returns><c>null</c> SLTP setting not defined. <c>true</c> enable SLTP.<c>false</c> disable SLTP</returns>
		public virtual Nullable<bool> IsEnableSLTP() {
			return bEnableStopLossTakeProfit;
		}
		
	} 
}
