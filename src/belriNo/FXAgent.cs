using System;
using System.Collections.Generic;
using teldaRex.Rec;
using jaldaNia;
using belriNo.Abstractmodel;

namespace belriNo
{
	/// <summary>
	/// Agent with access to the parameter map inherited from FXAgentModel.
	/// </summary>
	public class FXAgent : FXAgentModel
	{
		/// <summary>
		/// Builds the agent from a server record whose tags are the property names.
		/// </summary>
		public FXAgent(NRecord rec)
		{
			sObjName = rec.TryGetStringValueByTag("sObjName");
			nBranchCode = rec.TryGetIntValueByTag("nBranchCode");
			sAgentCode = rec.TryGetStringValueByTag("sAgentCode");
			sLoginID = rec.TryGetStringValueByTag("sLoginID");
			if (rec.ContainsTag(ModelHelper.NRECORD_PARAM_MAP_TAG))
				agentParameters = ModelHelper.GetParamMapFromNRecord(rec);
		}

		public virtual Dictionary<String, Object> GetAgentParmeters() {
			// Returns the live map, not a copy, so callers' changes reach the agent.
			return agentParameters;
		}
	} 
}
