/*
 * Serves option queries by passing each call, with the shared ControlManager placed first, to the
 * matching OptionWorker method and returning its result set unchanged. Nothing here validates,
 * caches or transforms data, so any rule on the arguments is applied only inside OptionWorker.
 */
using velveVan.Trade;
using teldaRex.Rec;
using RS = Localization.Localizer;
using jaldaNia;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace velveVan
{
	public partial class RequestManager
	{

		public async Task<NResultSet> GetOptionList(int nMarketCode, int nOptionType, string sClientCode)
		{			
			NResultSet rsA = await OptionWorker.GetOptionPlanList(ControlManager, nMarketCode, nOptionType, sClientCode);
			return rsA;
		}

		/// <summary>
		/// Null plan ID or strategy values go to OptionWorker unchanged.
		/// </summary>
		public async Task<NResultSet> GetOptionPlan(System.Nullable<int> nPlanID, System.Nullable<int> nStrategy, int nMarketCode, int nOptionType, int nBranchCode)
		{			
			NResultSet rsA = await OptionWorker.GetOptionPlanReturnByTimeSpan(ControlManager, nPlanID, nStrategy, nMarketCode, nOptionType, nBranchCode);
			return rsA;
		}

		/// <summary>
		/// The trigger, strike, price and amount arguments are all decimals in a fixed order, so
		/// arguments passed in the wrong order still compile.
		/// </summary>
		public async Task<NResultSet> GetOptionPricing(int nBranchCode, int nMarketCode, int nOptionType, int nSide, int nStrategy, DateTime dtExpiryDate, decimal numMarketBid, decimal numMarketAsk, decimal numStrike, decimal numTrigger, decimal numHiTrigger, decimal numLoTrigger, decimal numAmount, int nCutTime, string sClientCode, int nPlanID, bool bSettle)
		{			
			NResultSet rsA = await OptionWorker.GetOptionPricing(ControlManager, nBranchCode, nMarketCode, nOptionType, nSide, nStrategy, dtExpiryDate, numMarketBid, numMarketAsk, numStrike, numTrigger, numHiTrigger, numLoTrigger, numAmount, nCutTime, sClientCode, nPlanID, bSettle);
			return rsA;
		}
		
	}
}
