using System;
using System.Drawing;
using RS = Localization.Localizer;

namespace Lanvibex.OblaNor.Menu
{
    /// <summary>
    /// One entry of the menu and toolbar: the key of the window or command it opens, its icon,
    /// its title, and the preference type of that window. Text is the untranslated title;
    /// UpdateTitle sets Title to its translation in the current language.
    /// </summary>
    public class FXMenuItem
    {
        public FXMenuItemKey MenuItemKey { get; private set; }
        public Image Icon { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public Type PrefType { get; private set; }
        /// <summary>
        /// The window is opened once for the whole workspace, whatever the layout.
        /// </summary>
        public bool UniqueWorkSpace { get; set; }

        public FXMenuItem(FXMenuItemKey menuItemKey, Image icon, string title, string text, Type prefType)
        {
            MenuItemKey = menuItemKey;
            Icon = icon;
            Title = title;
            Text = text;
            PrefType = prefType;
        }

        public void UpdateTitle()
        {
            Title = Text == null ? null : RS.T(Text);
        }
    }
}
