using System;
using System.Globalization;
using Dapfor.Net.Data;
using Dapfor.Net.Formats;

namespace Lanvibex.OblaNor.DapforGrid
{
    /// <summary>
    /// Formats of numeric cells shared by the grids: prices with the product's decimals and lot
    /// sizes. Cells shown with them are read-only.
    /// </summary>
    public static class CommonFormat
    {
        public static IFormat PriceFormat(int nDecimal)
        {
            return new NumberFormat("F" + nDecimal);
        }

        /// <summary>
        /// Lot sizes with thousands separators and up to two decimals, e.g. 1,000.5.
        /// </summary>
        public static readonly IFormat LotSizeFormat = new NumberFormat("#,##0.##");

        private class NumberFormat : IFormat
        {
            private readonly string format;

            public NumberFormat(string format)
            {
                this.format = format;
            }

            public string Format(IDataField dataField)
            {
                object value = dataField.Value;
                if (value == null)
                {
                    return "";
                }
                return value is IFormattable ? ((IFormattable)value).ToString(format, CultureInfo.InvariantCulture) : value.ToString();
            }

            public bool CanParse(string text, IDataField dataField)
            {
                return false;
            }

            public void Parse(string text, IDataField dataField)
            {
            }
        }
    }
}
