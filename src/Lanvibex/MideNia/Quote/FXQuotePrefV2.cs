/*
 * Keeps quote settings as text in the inherited grid preference store. Product lists,
 * per-quote-type product lists and column lists are joined with "%,%" and split on it when read,
 * and the quote font is stored as family, size and style. Column state is taken as a ready-made
 * list of strings from the grid itself, not built from single columns.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Quote
{
    public class FXQuotePrefV2 : FXGridPref
    {
        public FXQuotePrefV2()
            : base(null)
        {
        }
        public FXQuotePrefV2(string prefString)
            : base(prefString)
        {
        }

        /// <summary>
        /// Returns null when the key is missing; otherwise it returns a new list each call, split
        /// with empty entries kept.
        /// </summary>
        public List<string> AllProductList
        {
            get
            {
                string listStr = GetPreference("AllProduct");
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
        public System.Drawing.Font QuoteFont
        {
            get
            {
                string preference = GetPreference("QuoteFont");
                if (preference != null)
                {
                    string[] arr = preference.Split(new string[] { "%,%" }, StringSplitOptions.None);
                    // Reads family, size and style in the order the setter writes them, so
                    // "Arial%,%10%,%2" gives Arial, size 10, Italic.
                    return new System.Drawing.Font(arr[0], float.Parse(arr[1]), (System.Drawing.FontStyle)int.Parse(arr[2]));
                }
                // When no font is stored, the main preference's default font is used.
                return FEPreferenceManager.MainPreference().DefaultFont;
            }
            set
            {
                // The value must not be null; the style flags are stored as their integer value.
                string val = value.FontFamily.Name
                    + "%,%" + value.Size
                    + "%,%" + (int)value.Style;

                SetPreference("QuoteFont", val);
            }
        }

        #region QuoteType Option
        public List<string> GetAllProductList(string quoteTypeDesc)
        {
            // With a description of "Spot" the key is "AllProduct_Spot", kept apart from the plain
            // AllProduct key.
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
            // Starting from an empty string means a null list still writes the key, and a later
            // GetColumnList returns one empty string rather than null.
            string listStr = "";
            if (listCol != null)
            {
                listStr = String.Join("%,%", listCol);
            }
            SetPreference("Header_" + quoteTypeDesc, listStr);
        }
        public void SetColumnList(string quoteTypeDesc, Lanvibex.MideNia.Base.Control.FXTelerik.FXTRadGrid grid)
        {
            // Stores the grid's own state list as it is, under "Header_" plus the type
            // description; a null list from the grid is written as an empty string.
            List<string> returnList = grid.GetColumnListState();
            SetColumnList(quoteTypeDesc, returnList); 
        }
        #endregion
    }
}
