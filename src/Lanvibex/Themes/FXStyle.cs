using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Lanvibex.MideNia.Base.Form;
using Lanvibex.MideNia.Main;
using Lanvibex.Preference;
using WeifenLuo.WinFormsUI.Docking;

namespace Lanvibex.Themes
{
    /// <summary>
    /// Colours of the UI by name, for the theme of the main preference (Dark or Light). They come
    /// from the style file Themes/Style_txt.txt beside the executable, or from the copy of it
    /// embedded in the program when that file can't be read. Each line is "key,value", where key
    /// is the theme name followed by the colour name ("DarkBackColor") and value a hex colour.
    /// </summary>
    public static class FXStyle
    {
        private const string STYLE_FILE = "Style_txt.txt";
        private const string STYLE_RESOURCE = "Lanvibex.Themes.Style_txt.txt";

        private static readonly Dictionary<string, Color> dictColor = new Dictionary<string, Color>();
        private static readonly Lazy<Dictionary<string, string>> dictColorSource = new Lazy<Dictionary<string, string>>(LoadColorFromSource);

        /// <summary>
        /// Throws InvalidOperationException when the style has no entry for the key.
        /// </summary>
        public static Color ColorForKey(string key)
        {
            string themeKey = FEPreferenceManager.MainPreference().Theme.ToString() + key;
            lock (dictColor)
            {
                Color styleColor;
                if (!dictColor.TryGetValue(themeKey, out styleColor))
                {
                    string color;
                    if (!dictColorSource.Value.TryGetValue(themeKey, out color))
                    {
                        throw new InvalidOperationException("FXStyle is missing: " + themeKey);
                    }
                    if (color[0] != '#')
                    {
                        color = "#" + color;
                    }
                    styleColor = (Color)(new ColorConverter()).ConvertFromInvariantString(color);
                    dictColor.Add(themeKey, styleColor);
                }
                return styleColor;
            }
        }

        /// <summary>
        /// Colour of a profit or loss shown as text: a profit takes the up colour and a loss the
        /// down colour (swapped when the main preference has red for up); zero, or text with no
        /// number, takes ForeColor. A loss is written with a minus sign or in brackets.
        /// </summary>
        public static Color GetPLColor(string value)
        {
            bool isNonZero = value != null && value.IndexOfAny("123456789".ToCharArray()) >= 0;
            if (!isNonZero)
            {
                return ColorForKey("ForeColor");
            }
            bool isLoss = value.Contains("-") || value.TrimStart().StartsWith("(");
            bool isGreenUp = FEPreferenceManager.MainPreference().IsGreenUp;
            return ColorForKey(isLoss == isGreenUp ? "DownColor" : "UpColor");
        }

        /// <summary>
        /// The docking skin in the style's colours: tabs and captions of the panes and the
        /// auto-hide strip.
        /// </summary>
        public static DockPanelSkin CreateFXDockPaneSkin()
        {
            DockPanelSkin skin = new DockPanelSkin();
            Color back = ColorForKey("MainBackColor");

            DockPaneStripGradient document = skin.DockPaneStripSkin.DocumentGradient;
            SetGradient(document.DockStripGradient, back);
            SetTab(document.ActiveTabGradient, "DockActiveTabColor", "DockActiveTabTextColor");
            SetTab(document.HoverTabGradient, "DockActiveTabColor", "DockActiveTabTextColor");
            SetTab(document.InactiveTabGradient, "DockInactiveTabColor", "DockInactiveTabTextColor");

            DockPaneStripToolWindowGradient toolWindow = skin.DockPaneStripSkin.ToolWindowGradient;
            SetGradient(toolWindow.DockStripGradient, back);
            SetTab(toolWindow.ActiveTabGradient, "DockActiveTabColor", "DockActiveTabTextColor");
            SetTab(toolWindow.HoverTabGradient, "DockActiveTabColor", "DockActiveTabTextColor");
            SetTab(toolWindow.InactiveTabGradient, "DockInactiveTabColor", "DockInactiveTabTextColor");
            SetTab(toolWindow.ActiveCaptionGradient, "DockActiveTabColor", "DockActiveTabTextColor");
            SetTab(toolWindow.InactiveCaptionGradient, "DockInactiveTabColor", "DockInactiveTabTextColor");

            SetGradient(skin.AutoHideStripSkin.DockStripGradient, back);
            SetTab(skin.AutoHideStripSkin.TabGradient, "DockInactiveTabColor", "DockInactiveTabTextColor");
            return skin;
        }

        /// <summary>
        /// The docking theme that carries this skin (docking panels take their skin from a theme).
        /// </summary>
        public static ThemeBase CreateFXDockPaneTheme()
        {
            return new LanvibexDockTheme();
        }

        private static void SetGradient(DockPanelGradient gradient, Color color)
        {
            gradient.StartColor = color;
            gradient.EndColor = color;
        }

        private static void SetTab(TabGradient tab, string backKey, string textKey)
        {
            SetGradient(tab, ColorForKey(backKey));
            tab.TextColor = ColorForKey(textKey);
        }

        private static Dictionary<string, string> LoadColorFromSource()
        {
            string strStyle;
            try
            {
                strStyle = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Themes", STYLE_FILE));
            }
            catch (IOException)
            {
                using (Stream stream = typeof(FXStyle).Assembly.GetManifestResourceStream(STYLE_RESOURCE))
                using (StreamReader reader = new StreamReader(stream))
                {
                    strStyle = reader.ReadToEnd();
                }
            }

            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string aStyle in strStyle.Split('\n'))
            {
                string[] arrayStr = aStyle.Trim().Split(',');
                if (arrayStr.Length >= 2)
                {
                    dic[arrayStr[0]] = arrayStr[1];
                }
            }
            return dic;
        }
    }
}
