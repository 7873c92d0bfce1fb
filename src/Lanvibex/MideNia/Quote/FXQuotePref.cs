/*
 * Stores quote-window settings as text in the inherited preference store and converts them on
 * every read and write. Product and column lists are joined with "%,%" when written and split on
 * it when read. A font is kept as family, size and style joined the same way. The per-quote-type
 * methods add "_" plus the type description to the key, while the plain properties use keys with
 * no suffix. Column layouts leave grid columns as state strings and go back into them through
 * ApplyColumnListState.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapfor.Net.Ui;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Quote
{
    public class FXQuotePref : FXDapforPref
    {
        public FXQuotePref()
            : base(null)
        {
        }
        public FXQuotePref(string prefString)
            : base(prefString)
        {
        }

        /// <summary>
        /// Each get builds a new list, so editing the returned list stores nothing until it is
        /// assigned back; a missing key gives null.
        /// </summary>
        public List<string> AllProductList
        {
            get
            {
                string listStr = GetPreference("AllProduct");
                if (listStr != null)
                {
                    // StringSplitOptions.None keeps empty entries, so an entry that contains "%,%"
                    // comes back as two entries, and an empty list that was assigned reads back as
                    // one empty string.
                    return new List<string>(listStr.Split(new string[] { "%,%" }, StringSplitOptions.None));
                }
                return null;
            }
            set
            {
                // A null list passes null to SetPreference, whereas SetColumnList writes an empty
                // string.
                string listStr = null;
                if (value != null)
                {
                    listStr = String.Join("%,%", value);
                }
                SetPreference("AllProduct", listStr);
            }
        }
        public List<string> ProductList
        {
            get
            {
                string listStr = GetPreference("Product");
                if (listStr != null)
                {
                    return new List<string>(listStr.Split(new string[] { "%,%" }, StringSplitOptions.None));
                }
                return null;
            }
            set
            {
                string listStr = null;
                if (value != null)
                {
                    listStr = String.Join("%,%", value);
                }
                SetPreference("Product", listStr);
            }
        }
        public Font QuoteFont
        {
            get
            {
                string preference = GetPreference("QuoteFont");
                if (preference != null)
                {
                    string[] arr = preference.Split(new string[] { "%,%" }, StringSplitOptions.None);
                    // Expects the three-part layout the setter writes, so "Arial%,%9%,%1" becomes
                    // Arial, size 9, Bold; fewer parts throw IndexOutOfRangeException and
                    // non-numeric parts throw FormatException.
                    return new Font(arr[0], float.Parse(arr[1]), (FontStyle)int.Parse(arr[2]));
                }
                // With no stored font, the main preference's default font is returned instead of
                // null.
                return FEPreferenceManager.MainPreference().DefaultFont;
            }
            set
            {
                // A null value throws here; the style is cast to int, so Bold together with Italic
                // is stored as 3.
                string val = value.FontFamily.Name
                    + "%,%" + value.Size
                    + "%,%" + (int)value.Style;

                SetPreference("QuoteFont", val);
            }
        }

        #region QuoteType Option
        public List<string> GetAllProductList(string quoteTypeDesc)
        {
            // With a description of "Spot" the key is "AllProduct_Spot", which is stored apart
            // from the plain AllProduct key.
            string listStr = GetPreference("AllProduct_" + quoteTypeDesc);
            if (listStr != null)
            {
                return new List<string>(listStr.Split(new string[] { "%,%" }, StringSplitOptions.None));
            }
            return null;
        }
        public void SetAllProductList(string quoteTypeDesc, List<string> listProduct)
        {
            string listStr = null;
            if (listProduct != null)
            {
                listStr = String.Join("%,%", listProduct);
            }
            SetPreference("AllProduct_" + quoteTypeDesc, listStr);
        }
        public List<string> GetProductList(string quoteTypeDesc)
        {
            string listStr = GetPreference("Product_" + quoteTypeDesc);
            if (listStr != null)
            {
                return new List<string>(listStr.Split(new string[] { "%,%" }, StringSplitOptions.None));
            }
            return null;
        }
        public void SetProductList(string quoteTypeDesc, List<string> listProduct)
        {
            string listStr = null;
            if (listProduct != null)
            {
                listStr = String.Join("%,%", listProduct);
            }
            SetPreference("Product_" + quoteTypeDesc, listStr);
        }
        #endregion

        #region Column Option
        public List<string> GetColumnList(string quoteTypeDesc)
        {
            string listStr = GetPreference("Header_" + quoteTypeDesc);
            if (listStr != null)
            {
                return new List<string>(listStr.Split(new string[] { "%,%" }, StringSplitOptions.None));
            }
            return null;
        }
        public void SetColumnList(string quoteTypeDesc, List<string> listCol)
        {
            // Starting from an empty string means a null list still writes the key, and
            // GetColumnList then returns a list holding one empty string rather than null.
            string listStr = "";
            if (listCol != null)
            {
                listStr = String.Join("%,%", listCol);
            }
            SetPreference("Header_" + quoteTypeDesc, listStr);
        }
        public void SetColumnList(string quoteTypeDesc, List<Column> columnList)
        {
            List<string> returnList = new List<string>(columnList.Count);
            foreach (Column col in columnList)
            {
                returnList.Add(Lanvibex.OblaNor.DapforGrid.FXGridColumn.GetColumnStateString(col));
            }
            SetColumnList(quoteTypeDesc, returnList); 
        }
        /// <summary>
        /// For each column the state strings are tried in order, and the first one the column
        /// accepts ends the search, so later matches are ignored. Visibility is set on every column
        /// in a first pass, and display indexes only in a second pass.
        /// </summary>
        public void ApplyColumnListState(List<string> columnListState, List<Lanvibex.OblaNor.DapforGrid.FXGridColumn> potentialColumn)
        {
            foreach (Lanvibex.OblaNor.DapforGrid.FXGridColumn col in potentialColumn)
            {
                foreach (String key in columnListState)
                {
                    if (col.TrySetColumnVisible(key)) break;
                }
            }
            foreach (Lanvibex.OblaNor.DapforGrid.FXGridColumn col in potentialColumn)
            {
                foreach (String key in columnListState)
                {
                    if (col.TrySetColumnVisibleIndex(key)) break;
                }
            }
        }
        /// <summary>
        /// Does the same conversion as the overload above, with the two parameters in reverse
        /// order.
        /// </summary>
        public void SetColumnList(List<Column> columnList, string quoteTypeDesc)
        {
            List<string> returnList = new List<string>(columnList.Count);
            foreach (Column col in columnList)
            {
                returnList.Add(Lanvibex.OblaNor.DapforGrid.FXGridColumn.GetColumnStateString(col)); 
            }
            SetColumnList(quoteTypeDesc, returnList); 
        }
        #endregion
    }
}
