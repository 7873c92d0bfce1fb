/*
 * Text box that rejects keystrokes in two steps. OnKeyDown tests the key against AllowedKeys and
 * the Shift rule and records the verdict. OnKeyPress then marks the matching character as handled
 * so it is not inserted.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Lanvibex.MideNia.Base.Control
{
    [DesignerCategory("")]
    class FXRestrictedTextBox : TextBox
    {
        /// <summary>
        /// Accepts every key, so the parameterless constructor restricts nothing until AllowedKeys
        /// is replaced.
        /// </summary>
        protected static readonly Predicate<Keys> DefaultAllowedKeys = b => true;

        private bool isInvalidKey;

        public FXRestrictedTextBox() : this(DefaultAllowedKeys)
        {
        }

        public FXRestrictedTextBox(Predicate<Keys> allowedKeys)
        {
            AllowedKeys = allowedKeys;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Predicate<Keys> AllowedKeys { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowShift { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            this.isInvalidKey = false;

            if (!this.AllowedKeys(e.KeyCode))
            {
                // Backspace is let through even when the predicate rejects it, so text can still
                // be deleted.
                this.isInvalidKey = e.KeyCode != Keys.Back;
            }

            // Only Shift held alone counts here; AllowShift is false by default, so Shift+1 is
            // rejected even when D1 is allowed.
            if (ModifierKeys == Keys.Shift && !AllowShift)
            {
                this.isInvalidKey = true;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (this.isInvalidKey)
            {
                e.Handled = true;
            }
        }
    }
}
