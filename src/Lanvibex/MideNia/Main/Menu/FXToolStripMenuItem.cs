/*
 * A menu item tied to an FXMenuItem. It takes its text, icon and name from that item, and InitUI
 * gives it the themed fore color and a font one point larger than the preferred default. It also
 * implements IBindableComponent with a binding context and a bindings collection, each created on
 * first access, so the item can take data bindings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanvibex.OblaNor.Menu;
using Lanvibex.Themes;
using Lanvibex.Preference;

namespace Lanvibex.MideNia.Main.Menu
{
    [DesignerCategory("")]
    class FXToolStripMenuItem : ToolStripMenuItem, IBindableComponent
    {
        /// <summary>
        /// Only the FXMenuItem constructor sets this. Items built from a plain description leave it
        /// null.
        /// </summary>
        public FXMenuItem MenuItem { get; private set; }

		public FXToolStripMenuItem()  { }

        /// <summary>
        /// The item's Name is the MenuItemKey as text, so code that looks items up by name can use
        /// the key.
        /// </summary>
        public FXToolStripMenuItem(FXMenuItem menuItem, EventHandler onClick, ToolStripDropDownDirection dropDownDirection) : 
            base(menuItem.Title, menuItem.Icon, onClick, menuItem.MenuItemKey.ToString())
        {
            this.DropDownDirection = dropDownDirection;
            MenuItem = menuItem;
            InitUI();
        }

        public FXToolStripMenuItem(string description, ToolStripDropDownDirection dropDownDirection) : base(description) 
        {
            this.DropDownDirection = dropDownDirection;
            
            InitUI();
        }

        public FXToolStripMenuItem(string description, EventHandler onClick) : base(description, null, onClick)
        {
            InitUI();
        }

        /// <summary>
        /// Changes the wrapped FXMenuItem, not this item's Text, and then calls its UpdateTitle. If
        /// MenuItem is null, nothing happens.
        /// </summary>
        public void UpdateMenuItemTitle(string sTitle)
        {
            if (this.MenuItem != null)
            {
                this.MenuItem.Text      = sTitle;
                this.MenuItem.Title     = sTitle;
                this.MenuItem.UpdateTitle();
            }
        }

        private void InitUI()
        {
            this.ForeColor  = FXStyle.ColorForKey("MenuItemForeColor");
            Font defFont    = FEPreferenceManager.MainPreference().DefaultFont;
            // Builds a new font from the preference font at one point larger, for example 9pt
            // becomes 10pt. Name and style are kept, and the charset is 0.
            this.Font       = new  Font(defFont.Name, defFont.Size + 1, defFont.Style, GraphicsUnit.Point, 0);
        }

        #region IBindableComponent Members

        [Browsable(false)]
        public BindingContext BindingContext
        {
            get
            {
                // Created on first read, so callers never get null unless they set null and read
                // before the next read creates it again.
                if (this.bindingContext == null)
                {
                    this.bindingContext = new BindingContext();
                }
                return this.bindingContext;
            }
            set
            {
                // Setting null is allowed; the next get then makes a fresh context.
                this.bindingContext = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ControlBindingsCollection DataBindings
        {
            get
            {
                // The collection is created on first access with this item as its owner.
                if (this.dataBindings == null)
                {
                    this.dataBindings = new ControlBindingsCollection(this);
                }
                return this.dataBindings;
            }
        }
        #endregion


        private BindingContext bindingContext;
        private ControlBindingsCollection dataBindings;
    }
}
