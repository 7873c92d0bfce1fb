// Stand-in for Telerik UI for WinForms (namespaces Telerik.WinControls.Themes and .Enumerations). Own code
// written from the project's callers: a theme is only a name here, since the stand-in controls take their
// colours from the values the project sets on their elements.
using System.ComponentModel;

namespace Telerik.WinControls.Themes
{
    public class VisualStudio2012DarkTheme : Component
    {
        public string ThemeName => "VisualStudio2012Dark";
    }
}

namespace Telerik.WinControls.Enumerations
{
    // The project imports this namespace; the stand-in keeps its scroll bar's hit parts here.
    internal enum ScrollBarPart { None, FirstButton, SecondButton, TrackBefore, TrackAfter, Thumb }
}
