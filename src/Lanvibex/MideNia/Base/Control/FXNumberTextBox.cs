/*
 * Text box that accepts only top-row and numeric-keypad digit keys, plus Backspace through the
 * base rule.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Lanvibex.MideNia.Base.Control
{
    [DesignerCategory("")]
    class FXNumberTextBox : FXRestrictedTextBox
    {
        public FXNumberTextBox()
        {
            AllowedKeys = key => (key >= Keys.D0 && key <= Keys.D9) || (key >= Keys.NumPad0 && key <= Keys.NumPad9);
        }
    }
}
