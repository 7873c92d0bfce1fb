/*
 * Empty class with only a parameterless constructor and no behaviour.
 */
using System.Windows.Forms;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Base.Control
{
    using Themes;
    class FXTextEditor
    {
        public FXTextEditor()
        {
        }

    }
}
