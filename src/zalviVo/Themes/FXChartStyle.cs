/*
 * Resolves chart colors by theme and key from a comma-separated text table, parsing each hex
 * string into a Color once and caching it. The table is loaded lazily on the first lookup that
 * misses the cache. At run time it comes from a Themes file beside the executable; in a designer,
 * or when reading that file throws IOException, it comes from an embedded resource. GetUpColor and
 * GetDownColor go through ColorForKey, swapping the up and down keys according to the static
 * IsGreenUp flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.ComponentModel;

namespace zalviVo.Themes
{
    public class FXChartStyle
    {
        /// <summary>
        /// Light and Lanvibex share the values of LIGHT and DEFAULT, so they take the same branches
        /// in ColorForKey.
        /// </summary>
        public enum StyleTheme
        {
            LIGHT =1,
            DARK= 2,
            DEFAULT = 4,
            // Names the application's callers use.
            Light = LIGHT,
            Lanvibex = DEFAULT,
        }

        /// <summary>
        /// Read on every GetUpColor and GetDownColor call, so a change applies to the next call;
        /// cached colors are keyed without it.
        /// </summary>
        public static Boolean IsGreenUp; // when set, up is green.

        /// <summary>
        /// Cache keyed by the theme-prefixed key; entries are only added, never replaced, so edits
        /// to the source after a key's first lookup are not seen.
        /// </summary>
        private static Dictionary<string, Color> dictColor = new Dictionary<string, Color>();
        /// <summary>
        /// LoadColorFromSource runs on the first Value access, not at class load.
        /// </summary>
        private static Lazy<Dictionary<string, string>> dictColorSource = new Lazy<Dictionary<string, string>>(LoadColorFromSource);

        public static Color ColorForKey(StyleTheme theme, string key)
        {
            // For DARK and "GridColor" the lookup key is "ChartDarkGridColor"; DEFAULT also maps
            // to "ChartDark", and any other value leaves the key unprefixed.
            string bKey = "";
            switch (theme)
            {
                case StyleTheme.LIGHT:
                    bKey = bKey + "ChartLight";
                    break;
                case StyleTheme.DARK:
                    bKey = bKey + "ChartDark";
                    break;
                case StyleTheme.DEFAULT:
                    bKey = bKey + "ChartDark";
                    break;
                default:
                    break;
            }

            bKey = bKey + key;

            if (dictColor.ContainsKey(bKey) == false)
            {

                Dictionary<string, string> dictColorSource = FXChartStyle.dictColorSource.Value;

                if (dictColorSource.ContainsKey(bKey) == false)
                {
                    // The message carries the full prefixed key, and nothing is cached, so a later
                    // call looks it up again.
                    throw new InvalidOperationException("FXStyle is missing: " + bKey);
                }

                String color = dictColorSource[bKey];

                // Values may be stored with or without '#': "2E8B57" becomes "#2E8B57". An empty
                // value makes color[0] throw IndexOutOfRangeException.
                if (color[0] != '#')
                {
                    color = "#" + color;
                }

                Color styleColor = (Color)(new ColorConverter()).ConvertFromInvariantString(color);
                dictColor.Add(bKey, styleColor);
            }
            return dictColor[bKey];
        }

        static Dictionary<string, string> LoadColorFromSource()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>(0);            
            try
            {
                // In a designer host the file is skipped and only the embedded resource is read.
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                {
                    dic = FXChartStyle.loadColorFromResource();
                }
                else
                {
                    string strFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Themes", "ChartStyle_txt.txt");
                    String strStyle = File.ReadAllText(strFileName);
                    dic = FXChartStyle.colorDictFromString(strStyle);
                }
            }
            catch (IOException)
            {
                dic = FXChartStyle.loadColorFromResource();
            }
            return dic;
        }

        static Dictionary<string, string> loadColorFromResource()
        {
            string strDefault = Properties.Resources.ChartStyle_txt;
            return FXChartStyle.colorDictFromString(strDefault);
        }

        static Dictionary<string, string> colorDictFromString(object str)
        {
            // Only '\n' splits lines, so with CRLF endings a '\r' stays at the end of each value.
            // Keys and values are not trimmed.
            String[] arrayStyle = ((String)str).Split('\n');
            Dictionary<string, String> dic = new Dictionary<string, string>(arrayStyle.Length);
            foreach (String aStyle in arrayStyle)
            {
                // Lines without a comma, such as blank ones, are skipped, and fields after the
                // second are ignored. A repeated key makes Add throw ArgumentException.
                String[] arrayStr = aStyle.Split(',');
                if (arrayStr.Length >= 2)
                {
                    dic.Add(arrayStr[0], arrayStr[1]);
                }
            }
            return dic;
        }

        /// <summary>
        /// Keys here carry no theme prefix and values no '#'.
        /// </summary>
        static Dictionary<string, string> LoadDefaultColor()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>()
            {
                { "BgColor",		"FFFFFF"},
                { "FgColor",		"000000"},
                { "CrossHairColor",		"2E8B57"},
                { "GridColor",		"D3D3D3"},
                { "AxisColor",		"000000"},
                { "CandleUpColor",	"008000"},
                { "CandleDownColor"	, "FF0000"},
		        { "ChartColor",		"000000"},
                { "ScrollBarBgColor"	, "333334"},
                { "ScrollBarFgColor"	, "3189CC"},
                { "ScrollBarButtonColor"	, "7D7D7D"},
                { "UpColor"  , "38d051"},
                { "DownColor"	, "ff3c3c"},
                { "DrawingColor"	, "EEEEEE"},
                { "DrawingModeBgColor"	, "EEEEEE"},
            };
            return dic;
        }

        /// <summary>
        /// With IsGreenUp set, this reads "UpColor"; otherwise it reads "DownColor". GetDownColor
        /// does the reverse, so for one theme the two methods always read different keys.
        /// </summary>
        public static Color GetUpColor(StyleTheme theme)
        {
            if (FXChartStyle.IsGreenUp)
                return FXChartStyle.ColorForKey(theme, "UpColor");
            else
                return FXChartStyle.ColorForKey(theme, "DownColor");
        }

        public static Color GetDownColor(StyleTheme theme)
        {
            if (FXChartStyle.IsGreenUp)
                return FXChartStyle.ColorForKey(theme, "DownColor");
            else
                return FXChartStyle.ColorForKey(theme, "UpColor");
        }

    }
}
