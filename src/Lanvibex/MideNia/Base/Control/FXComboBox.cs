using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// ComboBox that obeys the app style
    /// </summary>
    [DesignerCategory("")]
    public class FXComboBox : ComboBox
    {
        /// <summary>
        /// The constant is shared by the DefaultValue attribute and the constructor, so the
        /// designer default matches the actual initial value.
        /// </summary>
        private const int DefaultMaxDropDownItems = 10;
        #region Properties hidding
        /// <see cref="ComboBox.DropDownStyle"/>
        [DefaultValue(ComboBoxStyle.DropDownList)]
        public new ComboBoxStyle DropDownStyle
        {
            get
            {
                return base.DropDownStyle;
            }
            set
            {
                base.DropDownStyle = value;
            }
        }

        /// <see cref="ComboBox.IntegralHeight"/>
        [DefaultValue(false)]
        public new bool IntegralHeight
        {
            get
            {
                return base.IntegralHeight;
            }
            set
            {
                base.IntegralHeight = value;
            }
        }

        /// <see cref="ComboBox.MaxDropDownItems"/>
        [DefaultValue(DefaultMaxDropDownItems)]
        public new int MaxDropDownItems
        {
            get
            {
                return base.MaxDropDownItems;
            }
            set
            {
                base.MaxDropDownItems = value;
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public FXComboBox()
        {
            // The style is DropDownList, so the user can only pick from the items and cannot type.
            DropDownStyle = ComboBoxStyle.DropDownList;
            IntegralHeight = false;
            MaxDropDownItems = DefaultMaxDropDownItems;
        }

        /// <see cref="ComboBox.OnDropDownClosed(EventArgs)"/>
        protected override void OnDropDownClosed(EventArgs e)
        {
            // Gets the focus back
            base.OnDropDownClosed(e);
            // Clearing ActiveControl takes focus off the combo after it closes. FindForm returns
            // null when the control is not on a form, so that case is skipped.
            System.Windows.Forms.Form form = FindForm();
            if (form != null)
                form.ActiveControl = null;
        }
    }
    
    
}
