/*
 * Produces a snapshot of the chart at a requested size. It shows coverPictureBox with a blank
 * bitmap, switches the chart to its full-scale view, and captures the chart control into a bitmap.
 * It then restores the visible range and hides the cover. ResizeImage fits the capture
 * proportionally into the target size, centred, with the chart's background colour in the margins.
 */
using System.Runtime.CompilerServices;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using jaldaNia;

namespace zalviVo
{
	public partial class FXChart : UserControl, INotifyPropertyChanged
	{

		#region Methods

		#region Chart product/image handling

		/// <summary>
		/// Gets image of chart
		/// </summary>
		/// <param name="width">desired image width</param>
		/// <param name="height">desired image height</param>
		/// <param name="title">image title</param>
		/// <returns>Bitmap of image</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Bitmap GetChartImageWithSize(int width, int height, string title)
		{
			Bitmap src = null;
			Bitmap dest = null;
			Bitmap returnVal = null;
			src = new Bitmap(chartContainer.Width, chartContainer.Height);
			dest = new Bitmap(chartContainer.Width, chartContainer.Height);
			chartContainer.DrawToBitmap(src, new Rectangle(0, 0, chartContainer.Width, chartContainer.Height));
			// The cover shows a blank bitmap while ShowFullScaleView changes the chart's range.
			coverPictureBox.Image = dest;
			coverPictureBox.Visible = true;
			chartContainer.Refresh();
			ShowFullScaleView();
			// This capture is the one that gets resized. It is taken after the full-scale switch,
			// at the control's current pixel size.
			chartContainer.DrawToBitmap(src, new Rectangle(0, 0, chartContainer.Width, chartContainer.Height));
			returnVal = ResizeImage(src, width, height);
			// Undoes ShowFullScaleView before the cover is hidden, so the view returns to its
			// normal range.
			ResetVisibleRange();
			coverPictureBox.Visible = false;
			return returnVal;
		}

		/// <summary>
		/// Resize image with given parameters.
		/// </summary>
		/// <param name="originalImage">source image</param>
		/// <param name="targetWidth">the desired iamge width</param>
		/// <param name="targetHeight">the desired image height</param>
		/// <returns>Resized picture</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Bitmap ResizeImage(Bitmap originalImage, int targetWidth, int targetHeight)
		{
			Bitmap result = null;
			Graphics grphx = null;
			float scaleFactor;
			int scaledWidth;
			int scaledHeight;
			Brush backBrush = null;
			//Image's default size as bitmap
			result = new Bitmap(targetWidth, targetHeight);
			//Prepare for drowing.
			grphx = Graphics.FromImage(result);
			grphx.InterpolationMode = InterpolationMode.High;
			grphx.CompositingQuality = CompositingQuality.HighQuality;
			grphx.SmoothingMode = SmoothingMode.AntiAlias;
			// The smaller ratio keeps the aspect ratio. For example, 800x400 into 400x400 gives
			// min(0.5, 1.0) = 0.5, so the image becomes 400x200.
			scaleFactor = Math.Min((float)targetWidth / (float)originalImage.Width,
				(float)targetHeight / (float)originalImage.Height);
			scaledWidth = (int)(originalImage.Width * scaleFactor);
			scaledHeight = (int)(originalImage.Height * scaleFactor);
			backBrush = new SolidBrush(chartContainer.BackColor);
			// Fills the whole target first so the letterbox margins take the chart's BackColor.
			// Otherwise they would stay transparent.
			grphx.FillRectangle(backBrush, 0, 0, targetWidth, targetHeight);
			// Centres the scaled image. In the 400x200 example the top offset is (400-200)/2 =
			// 100.
			grphx.DrawImage(originalImage, new Rectangle(((targetWidth - scaledWidth) / 2), ((targetHeight - scaledHeight) / 2), scaledWidth, scaledHeight));
			return result;
		}


		#endregion

		#endregion
	}
}
