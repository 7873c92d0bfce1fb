/*
 * A group box that paints its own frame and caption in the given ForeColor and BorderColor.
 * OnPaint clears the surface to BackColor and writes the caption seven pixels from the left. It
 * then draws four border lines whose top edge runs through the middle of the caption and breaks
 * where the caption sits. CalculateTextSize runs after each text or font change to store the
 * caption size and a pen derived from it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lanvibex.Themes;

namespace Lanvibex.MideNia.Base.Control
{
	/// <summary>
	/// FXGroupBox
	/// </summary>
	public class FXGroupBox : System.Windows.Forms.GroupBox
	{
		private Color borderColor;
		private SizeF sizeOfText;
		private Pen linePen;
		/// <summary>
		/// FXGroupBox
		/// </summary>
		public FXGroupBox()
		{
		   // UserPaint makes OnPaint draw the whole control, and double buffering keeps the redraw
		   // from flickering.
		   this.SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer,true);
		}
		/// <summary>
		/// Gets or sets BorderColor
		/// </summary>
		public Color BorderColor
		{
			get
			{ 
				return this.borderColor;
			}
			set
			{
				this.borderColor = value;
			}
		}
		/// <summary>
		/// OnTextChanged
		/// </summary>
		/// <param name="e">e</param>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			this.CalculateTextSize();
		}
		/// <summary>
		/// OnFontChanged
		/// </summary>
		/// <param name="e">e</param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			this.CalculateTextSize();
		}
		/// <summary>
		/// CalculateTextSize
		/// </summary>
		protected void CalculateTextSize()
		{
			using(Graphics g = this.CreateGraphics())
			{
				this.sizeOfText = g.MeasureString(this.Text, this.Font);
			}
			// The pen width is a tenth of the caption height, so 20 pixels of text give a 2 pixel
			// pen, and the pen uses the border colour current at that moment.
			linePen = new Pen(this.borderColor, this.sizeOfText.Height *0.1f);
		}
		/// <summary>
		/// OnPaint
		/// </summary>
		/// <param name="e">e</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			Brush textBrush = new SolidBrush(this.ForeColor);
			Pen borderPen = new Pen(new SolidBrush(this.borderColor));
			// The top of the frame moves down by half the caption height, so a 16 pixel caption
			// puts it at y 8. Width and height shrink by one so the right and bottom lines fall on
			// the last visible pixel.
			SizeF strSize = TextRenderer.MeasureText(this.Text, this.Font);

			//Rectangle Changing
			Rectangle rect = new Rectangle(this.ClientRectangle.X,
                                           this.ClientRectangle.Y + (int)(strSize.Height / 2),
                                           this.ClientRectangle.Width - 1,
                                           this.ClientRectangle.Height - (int)(strSize.Height / 2) - 1);

			//First clear the surface by filling it with BackColor
			e.Graphics.Clear(this.BackColor);

			//Then draw the text
			e.Graphics.DrawString(this.Text, this.Font, textBrush, 7, 0);

			//Left
			e.Graphics.DrawLine(borderPen, rect.Location, new Point(rect.X, rect.Y + rect.Height));
			//Right
			e.Graphics.DrawLine(borderPen, new Point(rect.X + rect.Width, rect.Y), new Point(rect.X + rect.Width, rect.Y + rect.Height));
			//Bottom
			e.Graphics.DrawLine(borderPen, new Point(rect.X, rect.Y + rect.Height), new Point(rect.X + rect.Width, rect.Y + rect.Height));
			//Top1
			e.Graphics.DrawLine(borderPen, new Point(rect.X, rect.Y), new Point(rect.X + 7, rect.Y));
			//Top2
			e.Graphics.DrawLine(borderPen, new Point(rect.X + 7 + (int)strSize.Width, rect.Y), new Point(rect.X + rect.Width, rect.Y));
		}
	}
}
