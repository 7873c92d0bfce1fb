/*
 * Defines three shared LimitType instances, which the static constructor builds once with Type
 * values 1, 2 and 3 and a matching Desc.
 */
using System;

namespace velveVan.Trade
{
    public class LimitType : TypeModel
    {
        public static readonly LimitType DAILY;

        public static readonly LimitType GTF;

        public static readonly LimitType GTC;

        /// <summary>
        /// This runs once, before DAILY, GTF or GTC is first read; readonly stops those fields from
        /// being reassigned afterwards.
        /// </summary>
        static LimitType()
        {
            LimitType daily = new LimitType();
            daily.Type = 1;
            daily.Desc = "Daily";
            DAILY = daily;

            LimitType goodTillFriday = new LimitType();
            goodTillFriday.Type = 2;
            goodTillFriday.Desc = "Good Till Friday";
            GTF = goodTillFriday;

            LimitType goodTillCancel = new LimitType();
            goodTillCancel.Type = 3;
            goodTillCancel.Desc = "Good Till Cancel";
            GTC = goodTillCancel;
        }
    }
}
