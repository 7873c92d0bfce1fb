/*
 * Keeps a news story's display fonts, one general and four per-language, as strings in the
 * FEPreference store under keys such as "Font" and "EngFont". One shared FontConverter turns those
 * strings to and from Font objects. Each per-language getter falls back to Font when its key is
 * absent, and Font falls back to the main preference's DefaultFont, so an unset store still yields
 * a font. GetFontForLang and SetFontForLang map a language string to one of these properties using
 * the same substring tests.
 */
using System;
using Lanvibex.Preference;
using System.Drawing;

namespace Lanvibex.MideNia.News
{
    public class FXNewsStoryPref : FEPreference
    {
        /// <summary>
        /// Shared by every getter and setter, so stored strings use one format in both directions.
        /// </summary>
        FontConverter fontConverter = new FontConverter();

        public Font Font
        {
            get
            {
                string font = GetPreference("Font");
                // A null result means the key was never set, so the default comes from the main
                // preference rather than this store.
                if (font != null)
                {
                    // The as cast yields null rather than throwing if the conversion returns
                    // something other than a Font.
                    return fontConverter.ConvertFromString(font) as Font;
                }
                return Lanvibex.Preference.FEPreferenceManager.MainPreference().DefaultFont;
            }
            set
            {
                string font = fontConverter.ConvertToString(value);
                SetPreference("Font", font);
            }
        }

        public Font EngFont
        {
            get
            {
                string font = GetPreference("EngFont");
                if (font != null)
                {
                    return fontConverter.ConvertFromString(font) as Font;
                }
                // Falling back to Font means an unset EngFont follows any later change to Font, or
                // to the main default.
                return this.Font;
            }
            set
            {
                string font = fontConverter.ConvertToString(value);
                SetPreference("EngFont", font);
            }
        }

        public Font GBFont
        {
            get
            {
                string font = GetPreference("GBFont");
                if (font != null)
                {
                    return fontConverter.ConvertFromString(font) as Font;
                }
                return this.Font;
            }
            set
            {
                string font = fontConverter.ConvertToString(value);
                SetPreference("GBFont", font);
            }
        }

        public Font TWFont
        {
            get
            {
                string font = GetPreference("TWFont");
                if (font != null)
                {
                    return fontConverter.ConvertFromString(font) as Font;
                }
                return this.Font;
            }
            set
            {
                string font = fontConverter.ConvertToString(value);
                SetPreference("TWFont", font);
            }
        }

        public Font JPFont
        {
            get
            {
                string font = GetPreference("JPFont");
                if (font != null)
                {
                    return fontConverter.ConvertFromString(font) as Font;
                }
                return this.Font;
            }
            set
            {
                string font = fontConverter.ConvertToString(value);
                SetPreference("JPFont", font);
            }
        }

        public FXNewsStoryPref()
            : base(null)
        {

        }

        public FXNewsStoryPref(string prefString)
            : base(prefString)
        {
            
        }

        public Font GetFontForLang(string sLang)
        {
            // Starts from the general font, which is returned when no test below matches; for
            // example, "fr" gives Font.
            Font font = Font;

            // The tests compare lowercase text and run in order, so "en" is checked first. For
            // example, "zh_TW" lowers to "zh_tw", fails "en", "zh_gb" and "zh_s", then matches
            // "zh_tw" and gives TWFont. sLang must be non-null, since ToLower is called on it.
            if (sLang.ToLower().Contains("en".ToLower()))
            {
                font = EngFont;
            }
            else if (sLang.ToLower().Contains("zh_GB".ToLower()) ||
                sLang.ToLower().Contains("zh_s"))
            {
                font = GBFont;
            }
            else if (sLang.ToLower().Contains("zh_TW".ToLower()) ||
                sLang.ToLower().Contains("zh_t"))
            {
                font = TWFont;
            }
            else if (sLang.ToLower().Contains("ja".ToLower()) ||
                sLang.ToLower().Contains("jp"))
            {
                font = JPFont;
            }

            return font;
        }

        public void SetFontForLang(string sLang, Font font)
        {
            // Mirrors GetFontForLang's tests and their order; a string that matches none leaves
            // every key, including Font, unchanged.
            if (sLang.ToLower().Contains("en".ToLower()))
            {
                EngFont = font;
            }
            else if (sLang.ToLower().Contains("zh_GB".ToLower()) ||
                sLang.ToLower().Contains("zh_s"))
            {
                GBFont = font;
            }
            else if (sLang.ToLower().Contains("zh_TW".ToLower()) ||
                sLang.ToLower().Contains("zh_t"))
            {
                TWFont = font;
            }
            else if (sLang.ToLower().Contains("ja".ToLower()) ||
                sLang.ToLower().Contains("jp"))
            {
                JPFont = font;
            }
        }
    }
}
