/*
 * Answers numeric queries about named drawings on the chart: a coded property lookup, the bar
 * index at which a line reaches a price, and the price a line has at a bar index. Each method
 * walks listChartDrawing comparing ObjectName, looks up the drawing's chart panel through
 * GetChartDetailByIdentifier when coordinates are needed, and hands the geometry to the drawing or
 * the panel. Exceptions raised inside the loop are logged and turned into a sentinel return value
 * rather than passed to the caller.
 */
#region Using namespace

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Media;

using jaldaNia;
using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;

#endregion Using namespace

namespace zalviVo {
	public partial class FXChart : UserControl, INotifyPropertyChanged {

		#region Public Functions

		/// <summary>
		/// Returns one numeric property of the drawing named objectName, chosen by an index code;
		/// colours come back as ARGB integers and dash styles as their enum numbers, so every
		/// answer fits in a double. A null name gives NaN, a name with no match or an unhandled
		/// code gives 0, and any exception gives NaN.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public double GetChartGraphic(String objectName, int index) {
			double result;

			if (objectName==null) {
				return double.NaN;
			}
			result = 0;
			FXChartDetail pChart = null;
			try {
				int count = int.MinValue;
				int pointIndex = 0, barIndex = 0;
				// The loop does not stop at a match, so if several drawings share the name, each
				// later match can overwrite result.
				foreach(FXChartDrawing chartDrawing in listChartDrawing) {
					if (chartDrawing.ObjectName != null)
						if (chartDrawing.ObjectName==objectName) {
							switch (index) {
								case 0:
								case 2:
									// Codes 0 and 2 select the first and second anchor point; the
									// panel converts the point's timestamp to a DateTime and the
									// result is its tick count. A missing second point leaves
									// result at 0.
									pointIndex = (index == 0) ? 0 : 1;
									count = chartDrawing.SelectedPoint.Count;
									if (pointIndex >= 0 && pointIndex < count) {
										pChart = GetChartDetailByIdentifier(chartDrawing.SelectedPoint[pointIndex].ChartIdentifier);
										DateTime pointTime = pChart.TimestampTransDateTime(chartDrawing.SelectedPoint[pointIndex].Timestamp);
										result = pointTime.Ticks;
									}
									break;
								case 1:
								case 3:
									// Codes 1 and 3 return the Y value of the first or second
									// anchor point.
									pointIndex = (index == 1) ? 0 : 1;
									count = chartDrawing.SelectedPointName.Count;
									if (pointIndex >= 0 && pointIndex < count) {
										result = chartDrawing.SelectedPoint[pointIndex].YValue;
									}
									break;
								case 5:
									// Only the parallel and projected-parallel kinds carry
									// valueDistance; for other tools result stays 0.
									if (chartDrawing.DrawingTool == DrawingTool.ParallelLine )
										result = ((FXChartDrawingParallelLine)chartDrawing).valueDistance;
									else if (chartDrawing.DrawingTool == DrawingTool.ProjectedParallelLine )
										result = ((FXChartDrawingProjectedParallel)chartDrawing).valueDistance;
									break;
								case 6:
									// Codes 6 to 8 read the main pen: colour as a signed ARGB
									// integer, dash style as its enum number, and width.
									result = chartDrawing.drawPen.Color.ToArgb();
									break;
								case 7:
									result = Convert.ToDouble(chartDrawing.drawPen.DashStyle);
									break;
								case 8:
									result = chartDrawing.drawPen.Width;
									break;
								case 13:
									// The cast assumes a text drawing; for any other kind it
									// throws, and the catch turns that into NaN.
									result = ((FXChartDrawingText)chartDrawing).FontDegree;
									break;
								case 100:
									result = chartDrawing.drawFont.Size;
									break;
								case 101:
									// Codes 101 and 102 give the pixel offset of a text drawing's
									// first anchor from the panel's plot bounds. The anchor's
									// timestamp is first mapped to a bar index so PixelPointAt can
									// place it; an anchor at pixel X 250 with a bound whose left
									// edge is 40 yields 210.
									pChart = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);
									if (chartDrawing.DrawingTool == DrawingTool.Text ) {
										barIndex = pChart.FindXIndexForTimestamp(chartDrawing.SelectedPoint[0].Timestamp);
										Point pointX = pChart.PixelPointAt(barIndex, chartDrawing.SelectedPoint[0].YValue);
										result = pointX.X - pChart.GetChartBound().Left;
									}
									break;
								case 102:
									pChart = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);
									if (chartDrawing.DrawingTool == DrawingTool.Text ) {
										barIndex = pChart.FindXIndexForTimestamp(chartDrawing.SelectedPoint[0].Timestamp);
										Point pointY = pChart.PixelPointAt(barIndex, chartDrawing.SelectedPoint[0].YValue);
										result = pointY.Y - pChart.GetChartBound().Top;
									}
									break;
								case 200:
									// Codes 200 to 203 describe retracement and fan levels: the
									// number of levels, then the colour, dash style and width of
									// the first level's pen.
									if (chartDrawing.DrawingTool == DrawingTool.RetracementLine )
										result = ((FXChartDrawingRetracement)chartDrawing).gap.Count;
									else if (chartDrawing.DrawingTool == DrawingTool.FanLine )
										result = ((FXChartDrawingFanLine)chartDrawing).gap.Count;
									break;
								case 201:
									if (chartDrawing.DrawingTool == DrawingTool.RetracementLine )
										result = ((FXChartDrawingRetracement)chartDrawing).pengap[0].Color.ToArgb();
									else if (chartDrawing.DrawingTool == DrawingTool.FanLine )
										result = ((FXChartDrawingFanLine)chartDrawing).pengap[0].Color.ToArgb();
									break;
								case 202:
									if (chartDrawing.DrawingTool == DrawingTool.RetracementLine )
										result = Convert.ToDouble(((FXChartDrawingRetracement)chartDrawing).pengap[0].DashStyle);
									else if (chartDrawing.DrawingTool == DrawingTool.FanLine )
										result = Convert.ToDouble(((FXChartDrawingFanLine)chartDrawing).pengap[0].DashStyle);
									break;
								case 203:
									if (chartDrawing.DrawingTool == DrawingTool.RetracementLine )
										result = ((FXChartDrawingRetracement)chartDrawing).pengap[0].Width;
									else if (chartDrawing.DrawingTool == DrawingTool.FanLine )
										result = ((FXChartDrawingFanLine)chartDrawing).pengap[0].Width;
									break;
                                case 210:
                                case 211:
                                case 212:
                                case 213:
                                case 214:
                                case 215:
                                case 216:
                                case 217:
                                case 218:
                                case 219:
                                case 220:
                                case 221:
                                case 222:
                                case 223:
                                case 224:
                                case 225:
                                case 226:
                                case 227:
                                case 228:
                                case 229:
                                case 230:
                                case 231:
                                case 232:
                                case 233:
                                case 234:
                                case 235:
                                case 236:
                                case 237:
                                case 238:
                                case 239:
                                case 240:
                                case 241:
                                    // Codes 210 to 241 address up to 32 levels as index minus 210,
                                    // and the level ratio is scaled by 100. Code 213 reads gap[3],
                                    // so a ratio of 0.618 returns 61.8. A level at or past
                                    // gap.Count leaves result unchanged.
                                    if (chartDrawing.DrawingTool == DrawingTool.RetracementLine)
                                    {
                                        count = ((FXChartDrawingRetracement)chartDrawing).gap.Count;
                                        pointIndex = index - 210;
                                        if (pointIndex >= 0 && pointIndex < count)
                                        {
                                            result = ((FXChartDrawingRetracement)chartDrawing).gap[pointIndex] * 100;
                                        }
                                    }
                                    else if (chartDrawing.DrawingTool == DrawingTool.FanLine)
                                    {
                                        count = ((FXChartDrawingFanLine)chartDrawing).gap.Count;
                                        pointIndex = index - 210;
                                        if (pointIndex >= 0 && pointIndex < count)
                                        {
                                            result = ((FXChartDrawingFanLine)chartDrawing).gap[pointIndex] * 100;
                                        }
                                    }
                                    break;
								default:
									break;
							}
						}
				}
			}catch (Exception ex){
				// A failure returns NaN, unlike the 0 left for an unmatched name or code.
				result = double.NaN;
				Lanvibex.Logger.Log(EventLogLevel.LOG1, "Error when getting chart graphic!!!",ex);
			} 
			return result; 
		}

		/// <summary>
		/// Finds the bar index at which the named line drawing reaches the given price: the drawing
		/// supplies the timestamp at that price, and its panel maps that timestamp to a bar.
		/// Returns -1 for a null name, no match, horizontal or parallel tools, any other unlisted
		/// tool, or an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetChartGraphicBarIndexByPrice(String objectName, double value) {
			int result=-1;

			long xTime=long.MinValue;
	    	FXChartDetail pChart = null;
			if (objectName!=null){
			try {
				foreach(FXChartDrawing chartDrawing in listChartDrawing) {
				    // Only the first drawing with this name is examined; the break after the
				    // switch leaves the loop whatever the tool.
				    if (chartDrawing.ObjectName==objectName) {
						switch (chartDrawing.DrawingTool) {
						    case DrawingTool.TrendLine:
						    case DrawingTool.ProjectedTrendLine:
						    case DrawingTool.ArcLine:
						    case DrawingTool.RetracementLine:
	    						// Trend, projected trend, arc and retracement lines share the
	    						// base-class lookup, so all four use the same timestamp-then-bar
	    						// path.
	    						pChart = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);
							    xTime = chartDrawing.FindTimeStampFromPrice(value, pChart, 0);
							    result = pChart.FindXIndexForTimestamp(xTime);
						        break;
							case DrawingTool.HorizontalLine:
							case DrawingTool.ParallelLine:
							case DrawingTool.ProjectedParallelLine:
								break;
							case DrawingTool.FanLine:
	    						pChart = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);
							    // For fan lines the call is made through the FXChartDrawingFanLine
							    // type rather than the base reference.
							    xTime = (chartDrawing as FXChartDrawingFanLine).FindTimeStampFromPrice(value, pChart, 0);
							    result = pChart.FindXIndexForTimestamp(xTime);
						        break;
						    default: break;
						}
						break;
						}
				}
			}catch (Exception ex){
				// An error gives the same -1 as a missing drawing, so the two cannot be told apart
				// from the return value.
				result = -1;
				Lanvibex.Logger.Log(EventLogLevel.LOG1, "Error when getting chart graphic bar index by price!!!",ex);
			} 
		 }
		 return result; 
		}


		/// <summary>
		/// Does the reverse of the price lookup: returns the price the named line drawing has at
		/// bar shift, computed by the drawing against its own panel. A null name or an exception
		/// gives NaN, while no match or a tool without this lookup (horizontal and parallel lines,
		/// other tools) gives -1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public double GetChartGraphicPriceByBarIndex(String objectName, int shift) {
			double result;
	    	FXChartDetail pChart = null;
			if (objectName==null) {
				result = double.NaN; 
			} else {
				result = -1;

				try {
					foreach(FXChartDrawing chartDrawing in listChartDrawing) {
				        if (chartDrawing.ObjectName==objectName) {
							switch (chartDrawing.DrawingTool) {
							    case DrawingTool.TrendLine:
							    case DrawingTool.ProjectedTrendLine:
							    case DrawingTool.ArcLine:
							    case DrawingTool.RetracementLine:
		    						pChart = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);
								    // The shift is passed straight to the drawing, which converts
								    // it to a price on the panel it was drawn on.
								    result = chartDrawing.FindxPriceFromIndex(shift, pChart, 0);
							        break;

								case DrawingTool.HorizontalLine:
							    case DrawingTool.ParallelLine:
							    case DrawingTool.ProjectedParallelLine:
							        break;

							    case DrawingTool.FanLine: 
		    						pChart = GetChartDetailByIdentifier(chartDrawing.ChartIdentifier);
								    // As in the bar-index lookup, fan lines are called through
								    // their own type.
								    result = (chartDrawing as FXChartDrawingFanLine).FindxPriceFromIndex(shift, pChart, 0);
							        break;

							    default: break;
							}

						// Stops at the first drawing with this name, so later duplicates are never
						// consulted.
						break;
						}
				    }
				}catch (Exception ex){
					result = double.NaN;
					Lanvibex.Logger.Log(EventLogLevel.LOG1, "Error when getting chart graphic price by bar index!!!",ex);
				} 
			 }
		 return result; 
		}
	#endregion Public Functions 
	}
}
