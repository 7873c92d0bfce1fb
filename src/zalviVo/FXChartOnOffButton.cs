/*
 * A flat, borderless WinForms button that shows one of two images depending on a selected flag.
 * Changing Selected copies SelectedImage or NormalImage into Image and repaints. OnPaint draws
 * everything itself, picking the disabled image, the selected image while the mouse is held down,
 * or otherwise Image. Mouse state is read by reflection from ButtonBase's non-public properties.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace zalviVo
{
	[DesignerCategory("")]
	public class FXChartOnOffButton : Button
	{
		private bool _selected;
		[DefaultValue(false)]
		[Bindable(true)]
		public bool Selected
		{
			get
			{
				return this._selected;
			}
			set
			{
				// Only a real change swaps the image, so re-setting the same value after the
				// images were replaced leaves Image stale; Reload covers that case.
				if (this._selected != value)
				{
					this._selected = value;
					if (this._selected)
					{
						this.Image = SelectedImage;
					}
					else
					{
						this.Image = NormalImage;
					}
					this.Invalidate();
				}
			}
		}

		protected bool IsMousePressed
		{
			get
			{
				return ButtonState("MouseIsPressed");
			}
		}

		protected bool IsMouseDown
		{
			get
			{
				return ButtonState("MouseIsDown");
			}
		}

		protected bool IsMouseOver
		{
			get
			{
				return ButtonState("MouseIsOver");
			}
		}

		/// <summary>
		/// Reads a non-public ButtonBase property by name through reflection; false where the
		/// framework's ButtonBase has no such property (Mono's has none of them).
		/// </summary>
		private bool ButtonState(string propertyName)
		{
			System.Reflection.PropertyInfo property = typeof(ButtonBase).GetProperty(propertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			return property != null && (bool)property.GetValue(this, null);
		}

		private Image _selectedImage;
		[DefaultValue(null)]
		public Image SelectedImage
		{
			get
			{
				return this._selectedImage;
			}
			set
			{
				this._selectedImage = value;
			}
		}

		private Image _normalImage;
		[DefaultValue(null)]
		public Image NormalImage
		{
			get
			{
				return this._normalImage;
			}
			set
			{
				this._normalImage = value;
			}
		}

		private Image _disabledImage;
		[DefaultValue(null)]
		public Image DisabledImage
		{
			get
			{
				return this._disabledImage;
			}
			set
			{
				this._disabledImage = value;
			}
		}

		public FXChartOnOffButton()
		{
			FlatStyle = FlatStyle.Flat;
			this.FlatAppearance.BorderSize = 0;
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			Graphics gr = pevent.Graphics;
			using (Brush bkgrBrush = new SolidBrush(this.BackColor))
			{
				// The base painting is never called, so this fill is what erases the previously
				// drawn image.
				gr.FillRectangle(bkgrBrush, DisplayRectangle);
			}
			// A disabled button with no DisabledImage falls through and draws like an enabled one.
			if (!Enabled && null != this.DisabledImage)
			{
				gr.DrawImageUnscaledAndClipped(this.DisabledImage, DisplayRectangle);
				return;
			}
			// While the mouse is held down the selected image is shown as press feedback, whatever
			// Selected holds; a null image leaves only the background.
			if (!IsMouseDown)
			{
				if (null != this.Image)
					gr.DrawImageUnscaledAndClipped(this.Image, DisplayRectangle);
			}
			else
			{
				if (null != this.SelectedImage)
					gr.DrawImageUnscaledAndClipped(this.SelectedImage, DisplayRectangle);
			}
		}

        /// <summary>
        /// Re-derives Image from Selected every time, unlike the Selected setter, which acts only
        /// on a change.
        /// </summary>
        public void Reload()
        {
            if (Selected) 
            {
                this.Image = SelectedImage; 
            }
            else
            {
                this.Image = NormalImage;
            }
            this.Invalidate();
        }

		/// <summary>
		/// Sets the normal, selected and (optional) disabled images, then shows the one for the
		/// current state.
		/// </summary>
		public void ApplyImages(Image normalImage, Image selectedImage, Image disabledImage = null)
		{
			// These setters only store the images; Reload is what pushes the right one into Image.
			NormalImage = normalImage;
			SelectedImage = selectedImage;
			DisabledImage = disabledImage;
			Reload();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}
	}
}
