/*
 * Holds the chart window's settings as named string entries read and written through GetPreference
 * and SetPreference, and turns them into float arrays, a theme enum and booleans, with a fixed
 * default when a stored value is null or does not parse. Chart drawings for all markets share one
 * "Drawing" entry. The first call to GetAllDrawingsForProduct or SetAllDrawingsForProduct parses
 * that entry into a cache grouped by market code. After that, reads come only from the cache, and
 * every set rewrites the whole entry from it.
 */
using Lanvibex.Preference;
using zalviVo.ChartDrawing;
using static zalviVo.Themes.FXChartStyle;
using teldaRex;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text;

namespace Lanvibex.MideNia.Chart
{
    public class FXChartPref : FEPreference
    {
        /// <summary>
        /// Null until first used; once built it is never reloaded, so later reads ignore the
        /// "Drawing" entry and depend on every drawing change going through
        /// SetAllDrawingsForProduct.
        /// </summary>
        private Dictionary<int, List<FXChartDrawing>> dictChartDrawingCache;

        public string MarketCode {
            get { return GetPreference("MarketCode"); }
            set { SetPreference("MarketCode", value); }
        }

        public string Interval
        {
            get { return GetPreference("Interval"); }
            set { SetPreference("Interval", value); }
        }

        public string Point
        {
            get { return GetPreference("Point"); }
            set { SetPreference("Point", value); }
        }

        public string ChartType
        {
            get { return GetPreference("ChartType"); }
            set { SetPreference("ChartType", value); }
        }

        public string Studies
        {
            get { return GetPreference("Studies"); }
            set { SetPreference("Studies", value); }
        }

        public float[] ChartHeight
        {
            get {
                // Empty pieces are dropped, so "60,,40" yields {60f, 40f}; a non-numeric piece
                // makes float.Parse throw rather than fall back to the default.
                string strHeight = GetPreference("ChartHeight");
                if (strHeight != null)
                {
                    String[] strs = strHeight.Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    float[] ret = new float[strs.Length];
                    for (int i = 0; i < strs.Length; i++)
                        ret[i] = float.Parse(strs[i], CultureInfo.InvariantCulture);
                    return ret;
                }
                // Default when nothing is stored: a single pane at 100 and three panes at 0.
                return new float[] { 100f, 0f, 0f, 0f };
            }
            // The string is joined with the invariant number format, so the decimal mark never
            // clashes with the comma separator used when reading.
            set { SetPreference("ChartHeight", string.Join(",", value.Select(h => h.ToString(CultureInfo.InvariantCulture)))); }
        }

        /// <summary>
        /// Returns the cached list itself, so changes to it alter the cache but reach storage only
        /// through SetAllDrawingsForProduct. A code with no list gets the list stored under -1, and
        /// failing that a new empty list that is not cached.
        /// </summary>
        public List<FXChartDrawing> GetAllDrawingsForProduct(int nMarketCode)
        {
            if (dictChartDrawingCache == null) LoadDrawingPrefToCache();
            List<FXChartDrawing> ret;
            if (dictChartDrawingCache.TryGetValue(nMarketCode, out ret)) return ret;
            if (dictChartDrawingCache.TryGetValue(-1, out ret)) return ret;
            return new List<FXChartDrawing>();
        }

        /// <summary>
        /// The list is stored by reference, replacing any earlier list for that code, and the full
        /// "Drawing" entry is then rebuilt from every cached list.
        /// </summary>
        public void SetAllDrawingsForProduct(int nMarketCode, List<FXChartDrawing> listDrawings)
        {
            if (dictChartDrawingCache == null) LoadDrawingPrefToCache();
            if(dictChartDrawingCache.ContainsKey(nMarketCode))
            {
                dictChartDrawingCache[nMarketCode] = listDrawings;
            }
            else
            {
                dictChartDrawingCache.Add(nMarketCode, listDrawings);
            }
            SaveCacheToDrawingPref();
        }

        private void LoadDrawingPrefToCache()
        {
            Dictionary<int, List<FXChartDrawing>> dictChartDrawing = new Dictionary<int, List<FXChartDrawing>>();
            // Drawings keep their stored order within each market's list; markets are keyed by
            // each drawing's own MarketCode.
            foreach(FXChartDrawing draw in AllDrawings)
            {
                int nMCode = draw.MarketCode;
                List<FXChartDrawing> listForProduct;
                if (dictChartDrawing.TryGetValue(nMCode, out listForProduct))
                {
                    listForProduct.Add(draw);
                }
                else
                {
                    listForProduct = new List<FXChartDrawing>();
                    listForProduct.Add(draw);
                    dictChartDrawing.Add(nMCode, listForProduct);
                }
            }
            dictChartDrawingCache = dictChartDrawing;
        }

        private void SaveCacheToDrawingPref()
        {
            List<FXChartDrawing> allDrawing = new List<FXChartDrawing>();
            // The written order follows the dictionary's enumeration of market codes, so drawings
            // may come back grouped differently from how they were first stored.
            foreach(List<FXChartDrawing> listForProduct in dictChartDrawingCache.Values)
            {
                allDrawing.AddRange(listForProduct);
            }
            AllDrawings = allDrawing;
        }

        private List<FXChartDrawing> AllDrawings
        {
            get {
                List<FXChartDrawing> ret = new List<FXChartDrawing>();
                string strDrawing = GetPreference("Drawing");
                if (strDrawing != null && !strDrawing.Equals(""))
                {
                    // The setter ends every description with "D|D", so "AD|DBD|D" splits to "A"
                    // and "B"; the empty tail is dropped.
                    string[] drawings = strDrawing.Split(new String[] { "D|D" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (String strD in drawings)
                    {
                        // Parsed with the current LookAndFeel; a description that yields null is
                        // skipped rather than failing the whole read.
                        FXChartDrawing drawing = FXChartDrawing.GetChartDrawingFromString(strD, LookAndFeel);
                        if (drawing != null)
                        {
                            ret.Add(drawing);
                        }
                    }
                }
                return ret;

            }
            set {
                StringBuilder strb = new StringBuilder();
                foreach(FXChartDrawing draw in value)
                {
                    strb.Append(draw.StringDescription()).Append("D|D");
                }
                SetPreference("Drawing", strb.ToString());
            }
        }
      
        
        public StyleTheme LookAndFeel
        {
            get {
                StyleTheme ret;
                if (Enum.TryParse(GetPreference("LookAndFeel"), out ret)) return ret;
                // Used when the entry is missing or names no StyleTheme member.
                return StyleTheme.Lanvibex;
            }
            set { SetPreference("LookAndFeel", value.ToString()); }
        }

        public bool ShowToolbar
        {
            // bool.ToString writes "True"/"False", which bool.TryParse reads back; a missing or
            // unreadable entry gives true here.
            get { 
                bool ret;
                if(bool.TryParse(GetPreference("ShowToolbar"), out ret)) return ret;
                return true;
            }
            set { SetPreference("ShowToolbar", value.ToString()); }
        }

        public bool ShowOutstandingOrder
        {
            get {
                bool ret;
                if (bool.TryParse(GetPreference("ShowOutstandingOrder"), out ret)) return ret;
                return true;
            }
            set { SetPreference("ShowOutstandingOrder", value.ToString()); }
        }

        public bool ShiftLeft
        {
            get {
                bool ret;
                // Unlike the two flags above, this one defaults to false.
                if (bool.TryParse(GetPreference("ShiftLeft"), out ret)) return ret;
                return false;
            }
            set { SetPreference("ShiftLeft", value.ToString()); }
        }

        public FXChartPref() : base(null) { }

        public FXChartPref(string prefString) : base(prefString) { }

        public const string STUDY_SEP = "%$%";
        public const string STUDY_PARM_SEP = "%_%";
    }
}
