/*
 * Fills a branch-settings model from a server record. Each property is read from the tag of the
 * same name, the optional parameter map is pulled out, and the trade-date string is parsed into
 * ServerTradeDate. Afterwards, the multi-agent and realtime-rate checks look up string flags in
 * the parameter map. The stop-loss/take-profit check instead returns a value taken straight from
 * the record.
 */
using System;
using System.Collections.Generic;
using teldaRex.Rec;
using belriNo.Abstractmodel;

namespace belriNo
{
	public class FXBranchSetting : FXBranchSettingModel
	{
		/// <summary>
		/// Builds the branch setting from a server record whose tags are the property names;
		/// ServerTradeDate is sCurrentTradeDate read with tradeDateFormat.
		/// </summary>
		public FXBranchSetting(NRecord rec)
		{
			// Tags are literal strings equal to the property names; renaming a property does not
			// change the tag it is read from.
			sObjName = rec.TryGetStringValueByTag("sObjName");
			nBranchCode = rec.TryGetIntValueByTag("nBranchCode");
			sBranchName = rec.TryGetStringValueByTag("sBranchName");
			nBranchCurrencyType = rec.TryGetIntValueByTag("nBranchCurrencyType");
			nBranchType = rec.TryGetIntValueByTag("nBranchType");
			nMarketType = rec.TryGetIntValueByTag("nMarketType");
			sPhone = rec.TryGetStringValueByTag("sPhone");
			sCurrentTradeDate = rec.TryGetStringValueByTag("sCurrentTradeDate");
			numOutstandingSizeLimit = rec.TryGetDecimalValueByTag("numOutstandingSizeLimit");
			// Despite the n prefix, nMinSize, nMaxSize and later nAutoSizeLimit are read with the
			// decimal reader, so the reader used must match each property's type.
			nMinSize = rec.TryGetDecimalValueByTag("nMinSize");
			nMaxSize = rec.TryGetDecimalValueByTag("nMaxSize");
			nOCOLimit = rec.TryGetIntValueByTag("nOCOLimit");
			nPriceLimitVariationLimit = rec.TryGetIntValueByTag("nPriceLimitVariationLimit");
			nPriceStopVariationLimit = rec.TryGetIntValueByTag("nPriceStopVariationLimit");
			nSLTPVariationLimit = rec.TryGetIntValueByTag("nSLTPVariationLimit");
			nPriceLimitOpenVariationLimit = rec.TryGetIntValueByTag("nPriceLimitOpenVariationLimit");
			nAutoRejectLimit = rec.TryGetIntValueByTag("nAutoRejectLimit");
			nAutoSizeLimit = rec.TryGetDecimalValueByTag("nAutoSizeLimit");
			numAutoHedgeStrikePoint = rec.TryGetDecimalValueByTag("numAutoHedgeStrikePoint");
			numAutoSettleStrikePoint = rec.TryGetDecimalValueByTag("numAutoSettleStrikePoint");
			numAgentCommissionOpen = rec.TryGetDecimalValueByTag("numAgentCommissionOpen");
			numAgentCommissionSettle = rec.TryGetDecimalValueByTag("numAgentCommissionSettle");
			bFXQuote = rec.TryGetBooleanValueByTag("bFXQuote");
			nUndoTimeout = rec.TryGetIntValueByTag("nUndoTimeout");
			nUndoLimit = rec.TryGetIntValueByTag("nUndoLimit");
			bAutoAccept = rec.TryGetBooleanValueByTag("bAutoAccept");
			bOTMarginCall = rec.TryGetBooleanValueByTag("bOTMarginCall");
			numFXDayEndStrikePoint = rec.TryGetDecimalValueByTag("numFXDayEndStrikePoint");
			numFXWeekendStrikePoint = rec.TryGetDecimalValueByTag("numFXWeekendStrikePoint");
			numCFDDayEndStrikePoint = rec.TryGetDecimalValueByTag("numCFDDayEndStrikePoint");
			numCFDWeekendStrikePoint = rec.TryGetDecimalValueByTag("numCFDWeekendStrikePoint");
			numCFDMarketCloseStrikePoint = rec.TryGetDecimalValueByTag("numCFDMarketCloseStrikePoint");
			numFXMarketCloseStrikePoint = rec.TryGetDecimalValueByTag("numFXMarketCloseStrikePoint");
			bRealtimeExchangeRate = rec.TryGetBooleanValueByTag("bRealtimeExchangeRate");
			bEnableStopLossTakeProfit = rec.TryGetBooleanValueByTag("bEnableStopLossTakeProfit");
			numUSDRate = rec.TryGetDecimalValueByTag("numUSDRate");
			numJPYRate = rec.TryGetDecimalValueByTag("numJPYRate");
			numCHFJPYRate = rec.TryGetDecimalValueByTag("numCHFJPYRate");
			numCADJPYRate = rec.TryGetDecimalValueByTag("numCADJPYRate");
			numEURRate = rec.TryGetDecimalValueByTag("numEURRate");
			numGBPRate = rec.TryGetDecimalValueByTag("numGBPRate");
			numEURJPYRate = rec.TryGetDecimalValueByTag("numEURJPYRate");
			numGBPJPYRate = rec.TryGetDecimalValueByTag("numGBPJPYRate");
			numEURGBPRate = rec.TryGetDecimalValueByTag("numEURGBPRate");
			numUSDIDRRate = rec.TryGetDecimalValueByTag("numUSDIDRRate");
			numAUDUSDRate = rec.TryGetDecimalValueByTag("numAUDUSDRate");
			numEURAUDRate = rec.TryGetDecimalValueByTag("numEURAUDRate");
			numAUDJPYRate = rec.TryGetDecimalValueByTag("numAUDJPYRate");
			numUSDCNYRate = rec.TryGetDecimalValueByTag("numUSDCNYRate");
			numUSDTWDRate = rec.TryGetDecimalValueByTag("numUSDTWDRate");
			numGBPTWDRate = rec.TryGetDecimalValueByTag("numGBPTWDRate");
			numEURTWDRate = rec.TryGetDecimalValueByTag("numEURTWDRate");
			numTWDJPYRate = rec.TryGetDecimalValueByTag("numTWDJPYRate");
			numUSDHKDRate = rec.TryGetDecimalValueByTag("numUSDHKDRate");
			numGBPHKDRate = rec.TryGetDecimalValueByTag("numGBPHKDRate");
			numEURHKDRate = rec.TryGetDecimalValueByTag("numEURHKDRate");
			numHKDJPYRate = rec.TryGetDecimalValueByTag("numHKDJPYRate");
			dtDate = rec.TryGetTimestampValueByTag("dtDate");
			nChgOverall = rec.TryGetLongValueByTag("nChgOverall");
			// A branch without parameters gets an empty map, which the Is... checks read as "off".
			branchParameters = (rec.ContainsTag(ModelHelper.NRECORD_PARAM_MAP_TAG) ? ModelHelper.GetParamMapFromNRecord(rec) : null) ?? new Dictionary<String, Object>();
			DateTime tradeDate;
			// This must run after sCurrentTradeDate is set above. A missing or non-matching string
			// makes TryParseExact return false, which leaves ServerTradeDate untouched instead of
			// throwing. The invariant culture keeps the parse the same on every client locale.
			if (DateTime.TryParseExact(sCurrentTradeDate, tradeDateFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tradeDate))
				ServerTradeDate = tradeDate;
		}

		/// <summary>
		/// Returns the field itself, so a caller's changes to this dictionary change what
		/// IsMultiAgent and IsRealtimeExchangeRate see.
		/// </summary>
		public virtual Dictionary<String, Object> GetBranchParameters() {
			return branchParameters;
		}
		public virtual bool IsMultiAgent() {
			
			if(!branchParameters.ContainsKey("nMultiAgent"))
				return false;

			// The stored value must be a string and must equal "1" exactly; "0", "01", " 1" and
			// "true" all give false.
			return ((String)branchParameters["nMultiAgent"]).Equals("1");
		}
		/// <summary>
		/// Reads the nRealtimeExchangeRate map entry, not the bRealtimeExchangeRate property filled
		/// from the record, so the two can disagree.
		/// </summary>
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
			// Unlike the two checks above, this ignores the parameter map and passes the record
			// value through unchanged.
			return bEnableStopLossTakeProfit;
		}
		
	} 
}
