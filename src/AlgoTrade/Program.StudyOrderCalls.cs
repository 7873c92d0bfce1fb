/*
 * Static forwarding helpers let code that holds only System.Object references reach the trading
 * host and .NET strings. Most methods cast their first argument to IAlgoTradeFunction, call one
 * member with the other arguments unchanged, and return the result; two methods cast to
 * AlgoTradeBaseFunction instead. The string helpers do the same for System.String. No state is
 * kept between calls, so they can run in any order, and every method is marked NoInlining so the
 * JIT keeps it as its own call frame.
 */
namespace AlgoTrade
{
	public abstract partial class Program
	{
		/// <summary>
		/// The same failure pattern holds for every wrapper below. A null function passes the cast
		/// and then throws NullReferenceException at the member call. An object of any other type
		/// throws InvalidCastException at the cast. No wrapper returns a sentinel value on bad
		/// input, so callers must handle these exceptions themselves.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MString CallGetLanvibexInstallationDirectory(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetLanvibexInstallationDirectory();
		}

		/// <summary>
		/// Unlike the study wrappers, product arrives as System.Object and goes through a plain
		/// cast to System.String, not an MString parameter. A cast from object uses only reference
		/// or unboxing conversions, so an MString instance passed here throws InvalidCastException
		/// even if MString declares a conversion to string. nSide and numSize reach the host
		/// unchanged, and numSize keeps its decimal type.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallProductLeverage(System.Object function, System.Object product, System.Int32 nSide, System.Decimal numSize)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).ProductLeverage((System.String)product, nSide, numSize);
		}

		/// <summary>
		/// Product follows the same rule as in CallProductLeverage: it must really be a
		/// System.String at run time, and a null reference reaches the host as null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallProductAutoSettleLevel(System.Object function, System.Object product)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).ProductAutoSettleLevel((System.String)product);
		}

		/// <summary>
		/// error_code is already an MInt and is handed over as is; the wrapper does not check or
		/// translate it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MString CallGetLastExecuteErrorDesc(System.Object function, Program.MInt error_code)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetLastExecuteErrorDesc(error_code);
		}

		/// <summary>
		/// The cast is a reference cast, so text must be an actual System.String. index must lie in
		/// 0 to Length-1 or the string indexer throws IndexOutOfRangeException. For example, with
		/// text "abc", index 2 gives 'c' and index 3 throws.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Char GetStringChar(System.Object text, System.Int32 index)
		{
			return ((System.String)text)[index];
		}

		/// <summary>
		/// Length counts UTF-16 code units, not visible characters. A character outside the Basic
		/// Multilingual Plane counts as 2, so loops built on this length together with
		/// GetStringChar step through surrogate halves.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Int32 GetStringLength(System.Object text)
		{
			return ((System.String)text).Length;
		}

		/// <summary>
		/// ToCharArray builds a new array on each call, so writing into the returned array never
		/// changes the string. The result is typed as object, and the caller must cast it back to
		/// char[].
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Object StringToCharArray(System.Object text)
		{
			return ((System.String)text).ToCharArray();
		}

		/// <summary>
		/// trimChars must be a char[] or null, or the cast throws. Under String.TrimStart rules, a
		/// null or empty array trims leading white space instead of nothing. A new string is
		/// returned and text is left as it was. Example: "xxab" with {'x'} gives "ab".
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Object StringTrimStart(System.Object text, System.Object trimChars)
		{
			return ((System.String)text).TrimStart((System.Char[])trimChars);
		}

		/// <summary>
		/// Trimming works only from the end and stops at the first character not in the set. With
		/// {'y'}, "abyy" gives "ab", while "ayb" stays unchanged because its last character is not
		/// 'y'. Null or empty trimChars trims trailing white space, as String.TrimEnd does.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Object StringTrimEnd(System.Object text, System.Object trimChars)
		{
			return ((System.String)text).TrimEnd((System.Char[])trimChars);
		}

		/// <summary>
		/// All study wrappers pass product as MString and period, shift and the other settings as
		/// MInt straight through. None of them checks ranges here, so a negative shift or a zero
		/// period reaches the host as given, and any validation happens there.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyAC(System.Object function, Program.MString product, Program.MInt period, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyAC(product, period, shift);
		}

		/// <summary>
		/// The call goes to GetStudyAD_NotSupport, not to a member named GetStudyAD, so the wrapper
		/// name and its target name differ. The same split appears for Force, BWMFI, MFI and
		/// OrderSwap, so search by the target name when tracing these calls.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyAD(System.Object function, Program.MString product, Program.MInt period, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyAD_NotSupport(product, period, shift);
		}

		/// <summary>
		/// The twelve values after function are forwarded in exactly the declared order. Apart from
		/// product, all of them are MInt, so swapping two of them at a call site still compiles and
		/// silently changes the result. Keep call sites aligned with this parameter list.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyAlligator(System.Object function, Program.MString product, Program.MInt period, Program.MInt jaw_period, Program.MInt jaw_shift, Program.MInt teeth_period, Program.MInt teeth_shift, Program.MInt lips_period, Program.MInt lips_shift, Program.MInt ma_method, Program.MInt applied_price, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyAlligator(product, period, jaw_period, jaw_shift, teeth_period, teeth_shift, lips_period, lips_shift, ma_method, applied_price, mode, shift);
		}

		/// <summary>
		/// interval sits between period and applied_price here and in most single-product studies.
		/// Alligator, Gator, Ichimoku and the MACD family have no interval argument, so their
		/// argument positions do not line up with this one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyADX(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyADX(product, period, interval, applied_price, mode, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyATR(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyATR(product, period, interval, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyAO(System.Object function, Program.MString product, Program.MInt period, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyAO(product, period, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyBearsPower(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyBearsPower(product, period, interval, applied_price, shift);
		}

		/// <summary>
		/// deviation is an MInt here, while CallGetStudyEnvelopes takes deviation as MDouble. A
		/// fractional band width therefore cannot be passed through this wrapper. bands_shift and
		/// shift are separate values and both reach the host.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyBands(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt deviation, Program.MInt bands_shift, Program.MInt applied_price, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyBands(product, period, interval, deviation, bands_shift, applied_price, mode, shift);
		}

		/// <summary>
		/// values is cast to Program.MDouble[], so a double[] or any other array type throws
		/// InvalidCastException. total is forwarded separately, and nothing here compares it with
		/// the array length.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyBandsOnArray(System.Object function, System.Object values, Program.MInt total, Program.MInt period, Program.MInt deviation, Program.MInt bands_shift, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyBandsOnArray((Program.MDouble[])values, total, period, deviation, bands_shift, mode, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyBullsPower(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyBullsPower(product, period, interval, applied_price, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyCCI(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyCCI(product, period, interval, applied_price, shift);
		}

		/// <summary>
		/// Same array rule as CallGetStudyBandsOnArray: values must be an MDouble[] or null, and
		/// total goes through without being checked against the array's length.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyCCIOnArray(System.Object function, System.Object values, Program.MInt total, Program.MInt period, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyCCIOnArray((Program.MDouble[])values, total, period, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyDeMarker(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyDeMarker(product, period, interval, shift);
		}

		/// <summary>
		/// deviation is the one MDouble among the settings. Here ma_method comes before ma_shift,
		/// the reverse of CallGetStudyMA and CallGetStudyStdDev, so arguments copied between those
		/// calls must be reordered.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyEnvelopes(System.Object function, Program.MString product, Program.MInt period, Program.MInt ma_period, Program.MInt ma_method, Program.MInt ma_shift, Program.MInt applied_price, Program.MDouble deviation, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyEnvelopes(product, period, ma_period, ma_method, ma_shift, applied_price, deviation, mode, shift);
		}

		/// <summary>
		/// The array form drops product, period and applied_price and takes the MDouble[] values
		/// plus total instead. The remaining settings keep the order used by CallGetStudyEnvelopes.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyEnvelopesOnArray(System.Object function, System.Object values, Program.MInt total, Program.MInt ma_period, Program.MInt ma_method, Program.MInt ma_shift, Program.MDouble deviation, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyEnvelopesOnArray((Program.MDouble[])values, total, ma_period, ma_method, ma_shift, deviation, mode, shift);
		}

		/// <summary>
		/// The target is GetStudyForce_NotSupport, although the wrapper is named CallGetStudyForce;
		/// all six values are passed in order.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyForce(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt ma_method, Program.MInt applied_price, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyForce_NotSupport(product, period, interval, ma_method, applied_price, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyFractals(System.Object function, Program.MString product, Program.MInt period, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyFractals(product, period, mode, shift);
		}

		/// <summary>
		/// The parameter list matches CallGetStudyAlligator argument for argument, and only the
		/// interface member differs. A call site can switch between the two by changing the method
		/// name alone.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyGator(System.Object function, Program.MString product, Program.MInt period, Program.MInt jaw_period, Program.MInt jaw_shift, Program.MInt teeth_period, Program.MInt teeth_shift, Program.MInt lips_period, Program.MInt lips_shift, Program.MInt ma_method, Program.MInt applied_price, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyGator(product, period, jaw_period, jaw_shift, teeth_period, teeth_shift, lips_period, lips_shift, ma_method, applied_price, mode, shift);
		}

		/// <summary>
		/// tenkan_sen, kijun_sen and senkou_span_b are MInt values forwarded in that order. There
		/// is no applied_price or interval argument for this study.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyIchimoku(System.Object function, Program.MString product, Program.MInt period, Program.MInt tenkan_sen, Program.MInt kijun_sen, Program.MInt senkou_span_b, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyIchimoku(product, period, tenkan_sen, kijun_sen, senkou_span_b, mode, shift);
		}

		/// <summary>
		/// The target is GetStudyBWMFI_NotSupport; only product, period and shift are passed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyBWMFI(System.Object function, Program.MString product, Program.MInt period, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyBWMFI_NotSupport(product, period, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyMomentum(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyMomentum(product, period, interval, applied_price, shift);
		}

		/// <summary>
		/// values must be an MDouble[] or null; total and period go through unchecked.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyMomentumOnArray(System.Object function, System.Object values, Program.MInt total, Program.MInt period, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyMomentumOnArray((Program.MDouble[])values, total, period, shift);
		}

		/// <summary>
		/// The target is GetStudyMFI_NotSupport; interval is forwarded even though the wrapper name
		/// carries no suffix.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyMFI(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyMFI_NotSupport(product, period, interval, shift);
		}

		/// <summary>
		/// ma_shift comes before ma_method here. CallGetStudyEnvelopes uses the reverse order, and
		/// a swapped pair still compiles because both are MInt.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyMA(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt ma_shift, Program.MInt ma_method, Program.MInt applied_price, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyMA(product, period, interval, ma_shift, ma_method, applied_price, shift);
		}

		/// <summary>
		/// Same order as CallGetStudyMA minus product, interval and applied_price; values follows
		/// the MDouble[] cast rule.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyMAOnArray(System.Object function, System.Object values, Program.MInt total, Program.MInt period, Program.MInt ma_shift, Program.MInt ma_method, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyMAOnArray((Program.MDouble[])values, total, period, ma_shift, ma_method, shift);
		}

		/// <summary>
		/// Takes the same settings as CallGetStudyMACD except mode, which OsMA does not accept.
		/// Drop that argument when moving a call from MACD to OsMA.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyOsMA(System.Object function, Program.MString product, Program.MInt period, Program.MInt fast_ema_period, Program.MInt slow_ema_period, Program.MInt signal_period, Program.MInt applied_price, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyOsMA(product, period, fast_ema_period, slow_ema_period, signal_period, applied_price, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyMACD(System.Object function, Program.MString product, Program.MInt period, Program.MInt fast_ema_period, Program.MInt slow_ema_period, Program.MInt signal_period, Program.MInt applied_price, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyMACD(product, period, fast_ema_period, slow_ema_period, signal_period, applied_price, mode, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyOBV(System.Object function, Program.MString product, Program.MInt period, Program.MInt applied_price, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyOBV(product, period, applied_price, shift);
		}

		/// <summary>
		/// step and maximum are MDouble while period and shift are MInt. There is no interval or
		/// applied_price argument for this study.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudySAR(System.Object function, Program.MString product, Program.MInt period, Program.MDouble step, Program.MDouble maximum, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudySAR(product, period, step, maximum, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyRSI(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt applied_price, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyRSI(product, period, interval, applied_price, shift);
		}

		/// <summary>
		/// The array variant replaces product, interval and applied_price with values and total;
		/// the MDouble[] cast rule applies.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyRSIOnArray(System.Object function, System.Object values, Program.MInt total, Program.MInt period, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyRSIOnArray((Program.MDouble[])values, total, period, shift);
		}

		/// <summary>
		/// No applied_price is passed; mode is forwarded between interval and shift.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyRVI(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyRVI(product, period, interval, mode, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyStdDev(System.Object function, Program.MString product, Program.MInt period, Program.MInt ma_period, Program.MInt ma_shift, Program.MInt ma_method, Program.MInt applied_price, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyStdDev(product, period, ma_period, ma_shift, ma_method, applied_price, shift);
		}

		/// <summary>
		/// values must be an MDouble[] or null. ma_shift comes before ma_method, matching
		/// CallGetStudyStdDev.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyStdDevOnArray(System.Object function, System.Object values, Program.MInt total, Program.MInt ma_period, Program.MInt ma_shift, Program.MInt ma_method, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyStdDevOnArray((Program.MDouble[])values, total, ma_period, ma_shift, ma_method, shift);
		}

		/// <summary>
		/// kperiod, dperiod, showing, method, price_field and mode are all MInt and forwarded in
		/// this order. A mismatch at the call site still compiles.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyStochastic(System.Object function, Program.MString product, Program.MInt period, Program.MInt kperiod, Program.MInt dperiod, Program.MInt showing, Program.MInt method, Program.MInt price_field, Program.MInt mode, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyStochastic(product, period, kperiod, dperiod, showing, method, price_field, mode, shift);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetStudyWPR(System.Object function, Program.MString product, Program.MInt period, Program.MInt interval, Program.MInt shift)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetStudyWPR(product, period, interval, shift);
		}

		/// <summary>
		/// The count queries take only the host object and return MInt straight from it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MInt CallGetOutstandingOrderCount(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOutstandingOrderCount();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MInt CallGetHistoricalOrderCount(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetHistoricalOrderCount();
		}

		/// <summary>
		/// This wrapper and the order getters after it receive no ticket or index. What they report
		/// is decided entirely inside the host object, and the wrappers add nothing of their own.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MInt CallGetOrderTicket(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderTicket();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MInt CallGetOrderID(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderID();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MInt CallGetOrderType(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderType();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MString CallGetOrderProductDesc(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderProductDesc();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetOrderLotSize(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderLotSize();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetOpenOrderPrice(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOpenOrderPrice();
		}

		/// <summary>
		/// Times come back as MDateTime from the host without any conversion here.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDateTime CallGetOpenOrderTime(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOpenOrderTime();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetOrderCommission(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderCommission();
		}

		/// <summary>
		/// The target is OrderSwap_NotSupport. This wrapper's name also lacks the Get prefix used
		/// by its neighbours.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallOrderSwap(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).OrderSwap_NotSupport();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDateTime CallGetOrderExpiry(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderExpiry();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetOrderStopLoss(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderStopLoss();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetOrderTakeProfit(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderTakeProfit();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetOrderPL(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderPL();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallGetOrderClosePrice(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderClosePrice();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDateTime CallGetOrderCloseTime(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderCloseTime();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MString CallGetOrderRemark(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).GetOrderRemark();
		}

		/// <summary>
		/// Returns nothing; any output comes from the host's PrintOrderDetailsDesc.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void CallPrintOrderDetailsDesc(System.Object function)
		{
			((AlgoTrade.Interface.IAlgoTradeFunction)function).PrintOrderDetailsDesc();
		}

		/// <summary>
		/// Arguments go through in the order product, optionType, cmd, volume, strike, tenor.
		/// volume and strike are MDouble and the rest are MInt. The MInt result is passed back
		/// without interpretation.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MInt CallOptionOrderSend(System.Object function, Program.MString product, Program.MInt optionType, Program.MInt cmd, Program.MDouble volume, Program.MDouble strike, Program.MInt tenor)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).OptionOrderSend(product, optionType, cmd, volume, strike, tenor);
		}

		/// <summary>
		/// ticket and volume are forwarded as given; the MInt result comes straight from the host.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MInt CallOptionOrderClose(System.Object function, Program.MInt ticket, Program.MDouble volume)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).OptionOrderClose(ticket, volume);
		}

		/// <summary>
		/// This wrapper casts to the AlgoTradeBaseFunction class rather than the interface. An
		/// object that implements IAlgoTradeFunction without deriving from that class throws
		/// InvalidCastException here. The property value is returned typed as object.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Object CallCustomIndicator(System.Object baseFunction)
		{
			return ((AlgoTrade.BaseFunction.AlgoTradeBaseFunction)baseFunction).CustomIndicator;
		}

		/// <summary>
		/// The cast relies on a Boolean-to-MBool conversion declared on MBool; true maps to MBool's
		/// true value and false to its false value.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MBool ToMBool(System.Boolean value)
		{
			return (Program.MBool)value;
		}

		/// <summary>
		/// Negation uses the ! operator that MBool declares; no System.Boolean is involved.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MBool NotMBool(Program.MBool value)
		{
			return !value;
		}

		/// <summary>
		/// Like CallCustomIndicator, this needs an AlgoTradeBaseFunction, not just the interface.
		/// nSize is a plain Int32, and zero or negative sizes are passed on without any check here.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void CallSetStudyBufferSize(System.Object baseFunction, System.Int32 nSize)
		{
			((AlgoTrade.BaseFunction.AlgoTradeBaseFunction)baseFunction).SetStudyBufferSize(nSize);
		}

		/// <summary>
		/// The property is read each time the wrapper runs, and nothing is cached here.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallAsk(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).Ask;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallBid(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).Bid;
		}

		/// <summary>
		/// Bars is returned as the host's MInt with no adjustment.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MInt CallBars(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).Bars;
		}

		/// <summary>
		/// Point is an MDouble and Digits an MInt, each read directly from the host.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MDouble CallPoint(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).Point;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Program.MInt CallDigits(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).Digits;
		}

		/// <summary>
		/// Time and Open come back typed as System.Object, not as their property types, so callers
		/// must cast the result before using it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Object CallTime(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).Time;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Object CallOpen(System.Object function)
		{
			return ((AlgoTrade.Interface.IAlgoTradeFunction)function).Open;
		}
	}
}
