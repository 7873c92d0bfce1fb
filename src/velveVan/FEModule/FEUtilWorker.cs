/*
 * Helpers for order screens. They split order lists into option and non-option orders, and open
 * and closing orders. They also convert order-type values between a permission bitmask, localized
 * labels and numeric codes. A price interval can be turned into a decimal step by scaling it with
 * a count of decimal places. Each method is static and works only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using belriNo.Abstractmodel;
using belriNo;
using RS = Localization.Localizer;

namespace velveVan.FEModule
{
	public static class FEUtilWorker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<FXOrderModel> ExtractOrder(List<FXOrderModel> completeOrderList, bool bGetFXOrder, bool bSettle)
		{
			List<FXOrderModel> list = new List<FXOrderModel>();
			// bSettle chooses closing orders (true) or opening orders (false). bGetFXOrder then
			// keeps non-option orders (true) or option orders (false). Items of any other type are
			// dropped, and the input order is kept.
			foreach (FXOrderModel item in completeOrderList)
			{
				if (bSettle && item is FXOrderClose)
				{
					if (bGetFXOrder && (item as FXOrderClose).GetCloseOrderType() != FXOrderType.OPTION)
					{
						list.Add(item as FXOrderClose);
					}
					else if (!bGetFXOrder && (item as FXOrderClose).GetCloseOrderType() == FXOrderType.OPTION)
					{
						list.Add(item as FXOrderClose);
					}
					continue;
				}
				if (!bSettle && item is FXOrderOpen)
				{
					if (bGetFXOrder && (item as FXOrderOpen).GetOpenOrderType() != FXOrderType.OPTION)
					{
						list.Add(item as FXOrderOpen);
					}
					else if (!bGetFXOrder && (item as FXOrderOpen).GetOpenOrderType() == FXOrderType.OPTION)
					{
						list.Add(item as FXOrderOpen);
					}
				}
			}
			return list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<FXOrderOpen> ExtractOpenOrder(List<FXOrderOpen> completeOrderList, bool bGetFXOrder)
		{
			List<FXOrderOpen> list = new List<FXOrderOpen>();
			// Works like ExtractOrder, but on a list that already holds only opening orders.
			foreach (FXOrderOpen item in completeOrderList)
			{
				if (bGetFXOrder && item.GetOpenOrderType() != FXOrderType.OPTION)
				{
					list.Add(item);
				}
				else if (!bGetFXOrder && item.GetOpenOrderType() == FXOrderType.OPTION)
				{
					list.Add(item);
				}
			}
			return list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<FXOrderClose> ExtractCloseOrder(List<FXOrderClose> completeOrderList, bool bGetFXOrder)
		{
			List<FXOrderClose> list = new List<FXOrderClose>();
			// Works like ExtractOrder, but on a list that already holds only closing orders.
			foreach (FXOrderClose item in completeOrderList)
			{
				if (bGetFXOrder && item.GetCloseOrderType() != FXOrderType.OPTION)
				{
					list.Add(item);
				}
				else if (!bGetFXOrder && item.GetCloseOrderType() == FXOrderType.OPTION)
				{
					list.Add(item);
				}
			}
			return list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<int> GetOrderType(int perm)
		{
			List<int> list = new List<int>();
			// Each order type owns the bit at position nType. Its code is added when perm has that
			// bit set. For example, a perm with only the GTC bit set returns a one-item list
			// holding LIMIT_GTC.nType. Results come in the fixed order Daily, GTF, GTC, MOC, and
			// LIMIT_TIME_ORDER is never checked.
			if ((perm & (1 << FXOrderType.LIMIT_DAILY.nType)) != 0)
			{
				list.Add(FXOrderType.LIMIT_DAILY.nType);
			}
			if ((perm & (1 << FXOrderType.LIMIT_GTF.nType)) != 0)
			{
				list.Add(FXOrderType.LIMIT_GTF.nType);
			}
			if ((perm & (1 << FXOrderType.LIMIT_GTC.nType)) != 0)
			{
				list.Add(FXOrderType.LIMIT_GTC.nType);
			}
			if ((perm & (1 << FXOrderType.LIMIT_MOC.nType)) != 0)
			{
				list.Add(FXOrderType.LIMIT_MOC.nType);
			}
			return list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetOrderType(string sType)
		{
			// Labels are compared with their localized forms using exact, case-sensitive matching.
			// Any text that matches none of them falls through to GTF, and a null sType throws.
			if (sType.Equals(RS.T("Daily")))
			{
				return FXOrderType.LIMIT_DAILY.nType;
			}
			if (sType.Equals(RS.T("GTC")))
			{
				return FXOrderType.LIMIT_GTC.nType;
			}
			if (sType.Equals(RS.T("MOC")))
			{
				return FXOrderType.LIMIT_MOC.nType;
			}
			if (sType.Equals(RS.T("TAO")))
			{
				return FXOrderType.LIMIT_TIME_ORDER.nType;
			}
			return FXOrderType.LIMIT_GTF.nType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static decimal? GetInterval(int nDecimal, int nInterval)
		{
			double num = nInterval;
			if (nDecimal <= 0)
			{
				// When there are no decimal places, the interval is used unchanged. For example,
				// nDecimal 0 with nInterval 5 gives 5.
				return new decimal(num);
			}
			// Divides by 10^nDecimal and rounds to that many places. For example, nDecimal 3 with
			// nInterval 25 gives 25 / 1000 = 0.025.
			return (decimal?)Math.Round(num / Math.Pow(10.0, nDecimal), nDecimal, MidpointRounding.AwayFromZero);
		}
	}
}
