using System;
using System.Globalization;

namespace Lanvibex.OblaNor.TelerikGrid
{
    /// <summary>
    /// Turns a cell's value into its text. A format with NeedData also reads the row's bound
    /// item; the shared formats here read the value only: prices with the product's decimals and
    /// lot sizes.
    /// </summary>
    public class CommonFormat
    {
        private readonly Func<object, object, string> format;

        public bool NeedData { get; private set; }

        public CommonFormat(Func<object, object, string> format, bool needData)
        {
            this.format = format;
            NeedData = needData;
        }

        public string Format(object value, object dataItem)
        {
            return format(value, dataItem);
        }

        public static CommonFormat PriceFormat(int nDecimal)
        {
            return NumberFormat("F" + nDecimal);
        }

        /// <summary>
        /// Lot sizes with thousands separators and up to two decimals, e.g. 1,000.5.
        /// </summary>
        public static readonly CommonFormat LotSizeFormat = NumberFormat("#,##0.##");

        private static CommonFormat NumberFormat(string numberFormat)
        {
            return new CommonFormat((value, dataItem) => value == null ? ""
                : value is IFormattable ? ((IFormattable)value).ToString(numberFormat, CultureInfo.InvariantCulture) : value.ToString(), false);
        }
    }
}
