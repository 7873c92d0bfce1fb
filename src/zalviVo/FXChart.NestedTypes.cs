/*
 * Types nested in the FXChart control: an event-argument class carrying a product code, public
 * enums for drawing tools and for where the mouse sits relative to a chart, and private structs
 * that group font settings and per-chart height and position state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace zalviVo
{
	public partial class FXChart : UserControl, INotifyPropertyChanged
	{
		#region Public Member Variable

        public class FXChartPaintEventArgs : EventArgs
        {
            /// <summary>
            /// Only the constructor sets this, so a handler can read the code but not change it.
            /// </summary>
            public int ProductCode { get; private set; }

            public FXChartPaintEventArgs(int nProductCode)
            {
                ProductCode = nProductCode;
            }
        }

		#endregion

		#region Nested Types

		public enum DrawingTool
		{
			/// <summary>
			/// All is -1 and None is 0, so neither collides with a real tool. Tools run 1 to 18 and
			/// then jump to 32 for Arrow, so casting an integer to this enum cannot assume a
			/// contiguous range.
			/// </summary>
			All = -1,
			None = 0,
			TrendLine = 1,
			ProjectedTrendLine = 2,
			HorizontalLine = 3,
			ParallelLine = 4,
			ProjectedParallelLine = 5,
			ArcLine = 6,
			RetracementLine = 7,
			FanLine = 8,
			CycleLine = 9,
			CircleLine = 10,
			Picture = 11,
			OpenBuyTool = 12,
			OpenSellTool = 13,
			SettleBuyTool = 14,
			SettleSellTool = 15,
			Text = 16,
			VerticalLine = 17,
			TrendLineByAngle = 18,
			Arrow = 32
		}

		private struct FontContent
		{
			public System.Drawing.Font font;
			public FXChartEnumEx.ENUM_FONT_STYLE font_Style;
			public int font_Orientation;
		}

		public enum OnChartMousePosition
		{
			OutSide = 0,
			InChartBound = 1,
			InChartEdgeTop = 2,
			InChartEdgeBottom = 3
		}

		private struct chartAdjustInfo
		{
			public string chartIdentifier;
			public int chartNO;
			public int chartHeight;
			public int startPosition;
			public int mousePosition;
			public bool moveable;
		}

		#endregion
	}
}
