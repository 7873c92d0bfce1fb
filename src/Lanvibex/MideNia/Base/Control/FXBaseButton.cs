using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// The base type for all buttons
    /// </summary>
    [DesignerCategory("")]
    public class FXBaseButton : Button
    {
        /// <summary>
        /// Teh mouse pressed state of the button
        /// </summary>
        protected bool IsMousePressed
        {
            get
            {
                // ButtonBase does not expose this state publicly, so it is read by reflection on
                // the non-public MouseIsPressed property. A rename in the framework would make
                // GetProperty return null.
                return (bool)typeof(ButtonBase).GetProperty("MouseIsPressed",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(this);
            }
        }
        
        /// <summary>
        /// Teh mouse down state of the button
        /// </summary>
        protected bool IsMouseDown
        {
            get
            {
                return (bool)typeof(ButtonBase).GetProperty("MouseIsDown", 
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(this);
            }
        }
        
        /// <summary>
        /// The mouse over state of the button
        /// </summary>
        protected bool IsMouseOver
        {
            get
            {
                return (bool)typeof(ButtonBase).GetProperty("MouseIsOver",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(this);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FXBaseButton()
        {
            // The container is created before SetToolTip can be called, and owns the tooltip so
            // that Dispose releases it.
            components = new System.ComponentModel.Container();
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                Font = FEPreferenceManager.MainPreference().DefaultFont;
                FlatStyle = FlatStyle.Flat;
                FlatAppearance.BorderSize = 0;
                // A fully transparent border colour, together with a size of 0, hides the flat
                // border. This is skipped in the designer.
                FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            }
        }

        /// <summary>
        /// Set the tooltip displayed when mouse is over the button
        /// </summary>
        public void SetToolTip(string toolTip)
        {
            if (tip == null)
            {
                // The tooltip is created lazily once. Later calls only replace the text.
                tip = new ToolTip(components);
            }
            tip.SetToolTip(this, toolTip);
        }

        private System.ComponentModel.IContainer components;
        private ToolTip tip;


        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on explicit disposal, not on the finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
