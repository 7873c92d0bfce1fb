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
		public virtual Dictionary<String, Object> GetAgentParmeters() {
			// Returns the live map, not a copy, so callers' changes reach the agent.
			return agentParameters;
		}
	} 
}
