/*
 * Creates or updates one named chart object from time and price coordinates, and keeps the shared
 * drawing list in step with what is painted on the draw layer. The sub-window number picks a chart
 * detail and a chart name, and every time/price conversion in the call uses that pair. The object
 * type then picks a branch. Most branches look up a drawing by name, discard it if its class
 * differs from the one requested, and then either build and register a new drawing or move the
 * points of the one found. The four trade-mark types go to AddIndexPicture instead; any exception
 * is logged and turned into false, and the draw layer is invalidated on every exit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using zalviVo.ChartDetail;
using zalviVo.ChartDrawing;

namespace zalviVo
{
    public partial class FXChart : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// NoInlining tells the JIT never to inline this method into its callers. The result is
        /// true only when a branch stored or moved the object. Optional times default to null and
        /// optional prices to NaN, so a missing point is recognised by its NaN price. One-point
        /// types test time1/price1 themselves, while two- and three-point types test only the extra
        /// points. graphColor, sToolTip and bOpenOrder are read only by the arrow branch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateChartGraphic(
            string objectName,
            FXChartEnumEx.ENUM_OBJECT objectType,
            int subWindow,
            DateTime time1,
            double price1,
            DateTime? time2 = null, double? price2 = double.NaN,
            DateTime? time3 = null, double? price3 = double.NaN,
            DateTime? time4 = null, double? price4 = double.NaN,
            DateTime? time5 = null, double? price5 = double.NaN,
            DateTime? time6 = null, double? price6 = double.NaN,
            DateTime? time7 = null, double? price7 = double.NaN,
            DateTime? time8 = null, double? price8 = double.NaN,
            DateTime? time9 = null, double? price9 = double.NaN,
            DateTime? time10 = null, double? price10 = double.NaN,
            DateTime? time11 = null, double? price11 = double.NaN,
            DateTime? time12 = null, double? price12 = double.NaN,
            DateTime? time13 = null, double? price13 = double.NaN,
            DateTime? time14 = null, double? price14 = double.NaN,
            DateTime? time15 = null, double? price15 = double.NaN,
            DateTime? time16 = null, double? price16 = double.NaN,
            DateTime? time17 = null, double? price17 = double.NaN,
            DateTime? time18 = null, double? price18 = double.NaN,
            DateTime? time19 = null, double? price19 = double.NaN,
            DateTime? time20 = null, double? price20 = double.NaN,
            DateTime? time21 = null, double? price21 = double.NaN,
            DateTime? time22 = null, double? price22 = double.NaN,
            DateTime? time23 = null, double? price23 = double.NaN,
            DateTime? time24 = null, double? price24 = double.NaN,
            DateTime? time25 = null, double? price25 = double.NaN,
            DateTime? time26 = null, double? price26 = double.NaN,
            DateTime? time27 = null, double? price27 = double.NaN,
            DateTime? time28 = null, double? price28 = double.NaN,
            DateTime? time29 = null, double? price29 = double.NaN,
            DateTime? time30 = null, double? price30 = double.NaN,
            Color? graphColor = null,
            string sToolTip = null,
            bool? bOpenOrder = true)
        {
            // Stays false unless a branch stores or moves the object. An unhandled type, a
            // rejected point or an exception all leave it false, because each branch sets it only
            // as its very last step.
            bool bSuccess = false;

            // Set by the sub-window switch below, together with chartDetail, and passed alongside
            // it to every DateTimeToChartPoint call.
            string fullName = null;
            // The chart detail for the chosen window. It is used for point conversion and handed
            // to each draw call, so all points of one call are placed against the same chart.
            FXChartDetail chartDetail = null;

            // Everything from window choice to list update sits in one try. A failure at any step
            // is logged instead of reaching the caller, and the layer is still invalidated
            // afterwards.
            try
            {
                // Maps 0 to the main chart and 1 to 3 to the sub-chart of the same number.
                switch (subWindow)
                {
                    case 0:
                        fullName = "MainChart";
                        chartDetail = GetMainChartDetail();
                        break;
                    case 1:
                        fullName = "SubChart1";
                        chartDetail = GetSubChart1();
                        break;
                    case 2:
                        fullName = "SubChart2";
                        chartDetail = GetSubChart2();
                        break;
                    case 3:
                        fullName = "SubChart3";
                        chartDetail = GetSubChart3();
                        break;
                    // Any other value, negative or above 3, falls back to the main chart. For
                    // example, subWindow 7 draws on MainChart rather than failing.
                    default:
                        fullName = "MainChart";
                        chartDetail = GetMainChartDetail();
                        break;
                }

                // A local copy of objectType. The switch on it decides which drawing class is
                // built and how many points must be valid.
                FXChartEnumEx.ENUM_OBJECT myObj = objectType;
                // Holds either the drawing found by name or the one built here. It is set back to
                // null whenever a found drawing of the wrong class is thrown away.
                FXChartDrawing objChartDrawing = null;

                switch (myObj)
                {
                    // Two-point trend line: point 1 comes from time1/price1 and point 2 from
                    // time2/price2.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_TREND:
                        // Fetches whatever drawing is already registered under objectName, of any
                        // kind, or null.
                        objChartDrawing = GetChartDrawing(objectName);
                        // One name holds one kind of object here. If the drawing found is not
                        // exactly FXChartDrawingTrendLine, it is removed so a trend line can take
                        // the name. The test uses exact type equality, so even a subclass instance
                        // is discarded.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingTrendLine)))
                        {
                            // Copy-on-write: a new list is built and swapped in while holding
                            // lockObj. Code that already took the old list reference keeps
                            // iterating an unchanged list.
                            lock (lockObj)
                            {
                                // The copy keeps the original order; only the discarded drawing is
                                // left out.
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                // The old drawing's lines are erased from the draw layer inside
                                // the same lock. Other lockObj holders therefore never see the
                                // list change without the layer change.
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                // Publishing is a single reference assignment, so readers see
                                // either the whole old list or the whole new one.
                                listChartDrawing = listTemp;
                            }
                            // Forces the create path below, so the name now gets a trend line.
                            objChartDrawing = null;
                        }

                        // Create path, reached when no drawing had this name or the old one was
                        // just discarded.
                        if (objChartDrawing == null)
                        {
                            // The object is built before the points are checked. If the check
                            // fails, it is dropped without being registered. So a type change with
                            // a missing second point leaves the name with no drawing at all, and
                            // the call returns false.
                            objChartDrawing = new FXChartDrawingTrendLine(objectName, FXChart.DrawingTool.TrendLine, this, defaultFontContent.font);

                            // A null time2 still passes the MinValue test, because a lifted
                            // comparison with null gives true. The NaN price test is therefore
                            // what rejects an omitted point; an explicit null price2 also becomes
                            // NaN here. time1 and price1 are not tested in the two-point branches.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                // Both points are converted against the chart detail and chart
                                // name chosen by the sub-window switch.
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                // If price2 is given but time2 is null, this cast throws
                                // InvalidOperationException. The catch at the end logs it and the
                                // call returns false with nothing registered.
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // The first point is stored before drawing. DrawLineOnDrawLayer
                                // then runs while the drawing holds one point and receives the
                                // second point as its argument; the second point is stored only
                                // afterwards.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.AddPoint(fxPoint2);

                                // Registration is the last step, after the object has its points
                                // and has been drawn. An exception earlier leaves listChartDrawing
                                // untouched.
                                lock (lockObj)
                                {
                                    // Same copy-and-swap as the removal above. Here the new
                                    // drawing is appended, so it ends up last in the list.
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                // Success is reported only after the drawing is both drawn and
                                // published.
                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path: the drawing found is already exactly a trend line and
                            // stays in the list, so no lock is taken and only its points move. A
                            // rejected second point leaves the old points in place and returns
                            // false.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // UpdatePoint overwrites by index: 0 is the first anchor and 1 the
                                // second. The step order matches the create path: set point 0,
                                // draw with the new point 2, then store point 2.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.UpdatePoint(1, fxPoint2);

                                bSuccess = true;
                            }
                        }

                        break;

                    // Projected trend follows the trend-line pattern, with exactly
                    // FXChartDrawingProjectedTrend required and two points.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_PROJECTEDTREND:
                        objChartDrawing = GetChartDrawing(objectName);
                        // A drawing of any other class under this name, including a plain trend
                        // line, is discarded here.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingProjectedTrend)))
                        {
                            // Removal from the list and erasure from the layer happen together
                            // under lockObj, as in the trend branch.
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // Built first and registered only if point 2 passes the test below.
                            objChartDrawing = new FXChartDrawingProjectedTrend(objectName, FXChart.DrawingTool.ProjectedTrendLine, this, defaultFontContent.font);

                            // As in the trend branch, only time2 against MinValue and price2
                            // against NaN decide whether anything happens.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // Same order as the trend line: store point 1, draw toward point
                                // 2, then store point 2.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.AddPoint(fxPoint2);

                                // Appends the new projected trend to a copied list and swaps it in
                                // under lockObj.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path for an existing projected trend. No lock is taken
                            // because the list itself does not change.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // Overwrites anchors 0 and 1 in the same interleaved draw order
                                // used on creation.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.UpdatePoint(1, fxPoint2);

                                bSuccess = true;
                            }
                        }

                        break;

                    // Three-point parallel line: points 2 and 3 must both be valid before anything
                    // is drawn or stored.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_PARALLEL:
                        objChartDrawing = GetChartDrawing(objectName);
                        // Anything under this name that is not exactly FXChartDrawingParallelLine
                        // is removed and erased so a parallel line can replace it.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingParallelLine)))
                        {
                            // Same copy-on-write removal under lockObj as the other branches.
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // Built before validation. If point 2 or point 3 is rejected, this
                            // instance is dropped unregistered.
                            objChartDrawing = new FXChartDrawingParallelLine(objectName, FXChart.DrawingTool.ParallelLine, this, defaultFontContent.font);

                            // All four conditions must hold. For example, if time2/price2 are
                            // given but price3 stays at its NaN default, this is false: nothing is
                            // registered and the call returns false.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)) && (time3 != DateTime.MinValue) && (!double.IsNaN(price3 ?? double.NaN)))
                            {
                                // All three points are converted against the same chart detail
                                // before any of them is stored, so a conversion failure leaves the
                                // new object unused.
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint3 = DateTimeToChartPoint((DateTime)time3, (double)price3, chartDetail, fullName);

                                // Points are stored and drawn one at a time. After point 1 is
                                // stored, the draw receives point 2; after point 2 is stored, the
                                // draw receives point 3. Each draw sees all earlier points plus
                                // the next one.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.AddPoint(fxPoint2);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint3, chartDetail);
                                objChartDrawing.AddPoint(fxPoint3);

                                // Published only after all three anchors are in place.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path: the same four conditions guard changes to an existing
                            // parallel line.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)) && (time3 != DateTime.MinValue) && (!double.IsNaN(price3 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint3 = DateTimeToChartPoint((DateTime)time3, (double)price3, chartDetail, fullName);

                                // Indexes 0, 1 and 2 are overwritten in the same interleaved order
                                // as creation, each draw receiving the point about to be stored.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.UpdatePoint(1, fxPoint2);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint3, chartDetail);
                                objChartDrawing.UpdatePoint(2, fxPoint3);

                                bSuccess = true;
                            }
                        }

                        break;

                    // Same three-point pattern as OBJ_PARALLEL, but exactly
                    // FXChartDrawingProjectedParallel is required.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_PROJECTEDPARALLEL:
                        objChartDrawing = GetChartDrawing(objectName);
                        // A plain parallel line under this name fails this exact type test and is
                        // replaced.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingProjectedParallel)))
                        {
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // Registered below only when both point 2 and point 3 are valid.
                            objChartDrawing = new FXChartDrawingProjectedParallel(objectName, FXChart.DrawingTool.ProjectedParallelLine, this, defaultFontContent.font);

                            // Point 3 is tested the same way as point 2, so both its time and its
                            // price must be given.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)) && (time3 != DateTime.MinValue) && (!double.IsNaN(price3 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint3 = DateTimeToChartPoint((DateTime)time3, (double)price3, chartDetail, fullName);

                                // Store point 1, draw toward point 2, store it, draw toward point
                                // 3, store it.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.AddPoint(fxPoint2);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint3, chartDetail);
                                objChartDrawing.AddPoint(fxPoint3);

                                // Appends under lockObj by copying the list and swapping the
                                // reference.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path for an existing projected parallel. The list is
                            // unchanged, so no lock is taken.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)) && (time3 != DateTime.MinValue) && (!double.IsNaN(price3 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint3 = DateTimeToChartPoint((DateTime)time3, (double)price3, chartDetail, fullName);

                                // Anchors 0 to 2 move in creation order, with a draw before each
                                // of the last two is stored.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.UpdatePoint(1, fxPoint2);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint3, chartDetail);
                                objChartDrawing.UpdatePoint(2, fxPoint3);

                                bSuccess = true;
                            }
                        }

                        break;

                    // Single-point horizontal line: time1 and price1 are tested directly, because
                    // there is no second point.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_HLINE:
                        objChartDrawing = GetChartDrawing(objectName);
                        // A drawing of any other class under this name is discarded so a
                        // horizontal line can take it.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingHorizontalLine)))
                        {
                            // List removal and layer erasure happen together under lockObj.
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // Registered below only if time1 and price1 are valid.
                            objChartDrawing = new FXChartDrawingHorizontalLine(objectName, FXChart.DrawingTool.HorizontalLine, this, defaultFontContent.font);

                            // time1 is a non-nullable DateTime, so it is tested only against
                            // MinValue. price1 is rejected when it is NaN.
                            if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);

                                // Unlike the multi-point branches, the point is stored first and
                                // then the same point is passed to the draw.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint1, chartDetail);

                                // The new horizontal line is appended to a copied list, which then
                                // replaces the shared one.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path: an invalid time1 or price1 leaves the line where it was
                            // and returns false.
                            if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);

                                // Overwrites the single anchor at index 0, then redraws from that
                                // same point.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint1, chartDetail);

                                bSuccess = true;
                            }
                        }

                        break;

                    // Arrow branch. It is the only one that reads graphColor, bOpenOrder and
                    // sToolTip.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_ORDER_ARROW:
                        objChartDrawing = GetChartDrawing(objectName);
                        // An object of any other class under this name is removed before an arrow
                        // is built.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingArrow)))
                        {
                            // Copy-on-write removal under lockObj, as elsewhere.
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // graphColor.Value and bOpenOrder.Value are read only on creation.
                            // graphColor defaults to null, so creating an arrow without a colour
                            // throws here; the exception is logged and the call returns false.
                            // bOpenOrder defaults to true.
                            objChartDrawing = new FXChartDrawingArrow(objectName, FXChart.DrawingTool.Arrow, this, defaultFontContent.font, graphColor.Value, bOpenOrder.Value);

                            // Single-point test on time1 and price1, as for the other one-point
                            // objects.
                            if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                            {
                                // The tooltip is set only when a non-null string is passed; null
                                // leaves the drawing's tooltip as it was.
                                if (sToolTip != null)
                                    objChartDrawing.SetToolTip(sToolTip);

                                // Converted against the chosen window after the tooltip is set.
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);


                                // As with the other one-point objects, the point is stored first
                                // and then passed to the draw.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint1, chartDetail);

                                // Registers the new arrow by swapping in a copied list under
                                // lockObj.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path: an existing arrow keeps its colour and order flag,
                            // because neither value is read here.
                            if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                            {
                                // A non-null tooltip replaces the existing one; null keeps it.
                                if (sToolTip != null)
                                    objChartDrawing.SetToolTip(sToolTip);

                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);

                                // The new position is stored whether or not it is drawn below.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                // On update, the arrow is redrawn only when both converted
                                // coordinates are greater than -1. The point is stored either way
                                // and the call still reports success. The create path draws
                                // without this test.
                                if (fxPoint1.Point.X > -1)
                                {
                                    if (fxPoint1.Point.Y > -1)
                                    {
                                        objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint1, chartDetail);
                                    }
                                }
                                bSuccess = true;
                            }
                        }

                        break;

                    // Two-point arc following the trend-line pattern, with exactly
                    // FXChartDrawingArcLine required.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_ARC:
                        objChartDrawing = GetChartDrawing(objectName);
                        // Anything else under this name is taken off the list and off the layer.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingArcLine)))
                        {
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // Registered below only if point 2 is valid; otherwise it is dropped
                            // and the call returns false.
                            objChartDrawing = new FXChartDrawingArcLine(objectName, FXChart.DrawingTool.ArcLine, this, defaultFontContent.font);

                            // The omitted-point rule is the same as in the trend branch: the NaN
                            // default of price2 is what rejects it.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // Store point 1, draw toward point 2, then store point 2.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.AddPoint(fxPoint2);

                                // Appends the arc under lockObj by copying and swapping the list.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path for an existing arc. No list change, so no lock.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // Anchors 0 and 1 are overwritten in the creation order.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.UpdatePoint(1, fxPoint2);

                                bSuccess = true;
                            }
                        }

                        break;

                    // Two-point fan, same pattern, with exactly FXChartDrawingFanLine required.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_FAN:
                        objChartDrawing = GetChartDrawing(objectName);
                        // A differently typed drawing under this name is removed and erased under
                        // lockObj.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingFanLine)))
                        {
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // Kept only if the point test below passes.
                            objChartDrawing = new FXChartDrawingFanLine(objectName, FXChart.DrawingTool.FanLine, this, defaultFontContent.font);

                            // Rejected when price2 is missing, null or NaN, or when time2 equals
                            // MinValue.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // The same store, draw, store order as the other two-point
                                // objects.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.AddPoint(fxPoint2);

                                // Publishes the new fan by reference swap of a copied list.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path for an existing fan. Its points move and its list entry
                            // stays.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // Index 0 is overwritten first, then the draw receives the new
                                // point 2 before index 1 is overwritten.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.UpdatePoint(1, fxPoint2);

                                bSuccess = true;
                            }
                        }

                        break;

                    // Two-point retracement, same pattern, with exactly FXChartDrawingRetracement
                    // required.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_RETRACEMENT:
                        objChartDrawing = GetChartDrawing(objectName);
                        // Any other class under this name is discarded first.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingRetracement)))
                        {
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // Registered only if point 2 passes the test.
                            objChartDrawing = new FXChartDrawingRetracement(objectName, FXChart.DrawingTool.RetracementLine, this, defaultFontContent.font);

                            // A missing second point makes the whole call a no-op returning false,
                            // apart from any discard above.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // Stores point 1, draws toward point 2, then stores it.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.AddPoint(fxPoint2);

                                // Appends to a copy of the shared list and swaps it in under
                                // lockObj.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path for an existing retracement.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // Overwrites indexes 0 and 1 in the usual order.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.UpdatePoint(1, fxPoint2);

                                bSuccess = true;
                            }
                        }

                        break;

                    // Single-point cycle, tested on time1 and price1 like the horizontal line.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_CYCLE:
                        objChartDrawing = GetChartDrawing(objectName);
                        // A drawing of any other class under this name is removed to make room for
                        // the cycle.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingCycle)))
                        {
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // Registered below only when time1 and price1 are valid.
                            objChartDrawing = new FXChartDrawingCycle(objectName, FXChart.DrawingTool.CycleLine, this, defaultFontContent.font);

                            // time1 equal to MinValue or price1 equal to NaN rejects the call.
                            if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);

                                // Stores the single point, then draws from that same point.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint1, chartDetail);

                                // Appends the new cycle to a copied list under lockObj.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path: moves the single anchor of an existing cycle.
                            if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);

                                // Overwrites index 0 and redraws from it.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint1, chartDetail);

                                bSuccess = true;
                            }
                        }

                        break;

                    // Trade marks skip the name lookup and the drawing list. The name and trade
                    // type go to AddIndexPicture, only time1/price1 are validated, and the chosen
                    // chart detail is not used.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_OPEN_BUY:
                        // time1 equal to MinValue or price1 equal to NaN returns false without
                        // adding a mark.
                        if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                        {
                            AddIndexPicture(time1, price1, FXChartEnumEx.ENUM_TRADETYPE.OPEN_BUY, objectName);
                            bSuccess = true;
                        }
                        break;

                    // Same as OBJ_OPEN_BUY, with the OPEN_SELL trade type.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_OPEN_SELL:
                        if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                        {
                            AddIndexPicture(time1, price1, FXChartEnumEx.ENUM_TRADETYPE.OPEN_SELL, objectName);
                            bSuccess = true;
                        }
                        break;

                    // Same as OBJ_OPEN_BUY, with the SETTLE_BUY trade type.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_SETTLE_BUY:
                        if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                        {
                            AddIndexPicture(time1, price1, FXChartEnumEx.ENUM_TRADETYPE.SETTLE_BUY, objectName);
                            bSuccess = true;
                        }
                        break;

                    // Same as OBJ_OPEN_BUY, with the SETTLE_SELL trade type.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_SETTLE_SELL:
                        if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                        {
                            AddIndexPicture(time1, price1, FXChartEnumEx.ENUM_TRADETYPE.SETTLE_SELL, objectName);
                            bSuccess = true;
                        }
                        break;

                    // Text is drawn directly from time1/price1 by DrawText; no chart point is
                    // computed or stored in this branch.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_TEXT:
                        objChartDrawing = GetChartDrawing(objectName);
                        // Any object under this name that is not exactly FXChartDrawingText is
                        // removed first.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingText)))
                        {
                            // Copy-on-write removal under lockObj.
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // Registered below only if time1 and price1 are valid.
                            objChartDrawing = new FXChartDrawingText(objectName, FXChart.DrawingTool.Text, this, defaultFontContent.font);

                            // The same single-point test as the other one-point objects.
                            if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                            {
                                // The right anchor is set only when the text is created and is set
                                // before the first DrawText. An existing text keeps its anchor on
                                // later updates.
                                objChartDrawing.SetTextAnchor(FXChartEnumEx.ENUM_ANCHOR_POINT.ANCHOR_RIGHT);
                                ((FXChartDrawingText)objChartDrawing).DrawText(drawLayer, time1, price1, chartDetail);
                                // Publishes the new text by swapping in a copied list.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path: the existing text is redrawn at the new time and price,
                            // with its anchor left unchanged.
                            if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                            {
                                ((FXChartDrawingText)objChartDrawing).DrawText(drawLayer, time1, price1, chartDetail);
                                bSuccess = true;
                            }
                        }

                        break;

                    // Single-point vertical line, same pattern as the horizontal line.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_VLINE:
                        objChartDrawing = GetChartDrawing(objectName);
                        // A drawing of any other class under this name is discarded under lockObj.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingVerticalLine)))
                        {
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // Registered below only if time1 and price1 pass the test.
                            objChartDrawing = new FXChartDrawingVerticalLine(objectName, FXChart.DrawingTool.VerticalLine, this, defaultFontContent.font);

                            // Both time1 and price1 are checked, even though the object is a
                            // vertical line.
                            if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);

                                // Stores the point, then draws from it.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint1, chartDetail);

                                // Appends the vertical line to a copied list and swaps it in.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path for an existing vertical line.
                            if ((time1 != DateTime.MinValue) && (!double.IsNaN(price1)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);

                                // Overwrites index 0, then redraws.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint1, chartDetail);

                                bSuccess = true;
                            }
                        }

                        break;

                    // Two-point trend by angle, same pattern as the trend line, with exactly
                    // FXChartDrawingTrendLineByAngle required.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_TRENDBYANGLE:
                        objChartDrawing = GetChartDrawing(objectName);
                        // A plain trend line under this name fails this exact type test and is
                        // replaced.
                        if ((objChartDrawing != null) && (objChartDrawing.GetType() != typeof(FXChartDrawingTrendLineByAngle)))
                        {
                            lock (lockObj)
                            {
                                List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                listTemp.Remove(objChartDrawing);
                                objChartDrawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                                listChartDrawing = listTemp;
                            }
                            objChartDrawing = null;
                        }

                        if (objChartDrawing == null)
                        {
                            // Built first and dropped if point 2 is rejected.
                            objChartDrawing = new FXChartDrawingTrendLineByAngle(objectName, FXChart.DrawingTool.TrendLineByAngle, this, defaultFontContent.font);

                            // Same time2/price2 test as the other two-point branches.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // Store point 1, draw toward point 2, then store point 2.
                                objChartDrawing.AddPoint(fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.AddPoint(fxPoint2);

                                // Registers the new object under lockObj by copy and swap.
                                lock (lockObj)
                                {
                                    List<FXChartDrawing> listTemp = new List<FXChartDrawing>(listChartDrawing);
                                    listTemp.Add(objChartDrawing);
                                    listChartDrawing = listTemp;
                                }

                                bSuccess = true;
                            }
                        }
                        else
                        {
                            // Update path: moves both anchors of the existing object.
                            if ((time2 != DateTime.MinValue) && (!double.IsNaN(price2 ?? double.NaN)))
                            {
                                FXChartDrawingPoint fxPoint1 = DateTimeToChartPoint(time1, price1, chartDetail, fullName);
                                FXChartDrawingPoint fxPoint2 = DateTimeToChartPoint((DateTime)time2, (double)price2, chartDetail, fullName);

                                // Indexes 0 and 1 are overwritten in creation order.
                                objChartDrawing.UpdatePoint(0, fxPoint1);

                                objChartDrawing.DrawLineOnDrawLayer(drawLayer, fxPoint2, chartDetail);
                                objChartDrawing.UpdatePoint(1, fxPoint2);

                                bSuccess = true;
                            }
                        }
                        break;

                    // OBJ_BITMAP is accepted but does nothing, so it returns false like an
                    // unhandled type. The draw layer is still invalidated.
                    case FXChartEnumEx.ENUM_OBJECT.OBJ_BITMAP:
                        break;

                    // Any other object type is ignored and the call returns false.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and swallows it. bSuccess is still false at this point,
                // because every branch sets it only as its final step.
                Lanvibex.Logger.Log(jaldaNia.EventLogLevel.Error, "Error when creating chart graphic!!!", ex);
            }

            // Runs on every path, including after a logged exception or an ignored type, so the
            // layer repaints even when nothing changed.
            drawLayer.Invalidate();

            // True means the named object was stored or moved; it does not mean anything was
            // visibly drawn.
            return bSuccess;
        }
    }
}
