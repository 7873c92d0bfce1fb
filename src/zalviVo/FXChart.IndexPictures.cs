/*
 * Places and maintains buy/sell trade marker pictures on the main price chart and converts screen
 * or date positions into chart coordinates. Markers live in the shared listChartDrawing, which is
 * never edited in place: each add or remove copies it under lockObj, changes the copy and swaps
 * the reference. Removal and update find a marker by matching its ObjectName against the trade
 * name. An update is a removal followed by a fresh add, so the marker is rebuilt rather than
 * moved.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using System.ComponentModel;

using jaldaNia;
using zalviVo.ChartDetail;
using zalviVo.Drawing;
using zalviVo.ChartDrawing;

namespace zalviVo
{
    public partial class FXChart : UserControl, INotifyPropertyChanged
    {
        #region 通用方法
        //根据鼠标的位置，获取价格（只对主图有效）
        public double priceAtMouseLocation(Point point)
        {
            // NaN is the result when there is no main chart detail to ask, so callers must test
            // with double.IsNaN.
            double price = double.NaN;

            FXChartDetail decodeMainChartDetail = GetMainChartDetail();

            if (decodeMainChartDetail != null)
            {
                price = decodeMainChartDetail.YValueAt(point.Y);
            }

            return price;
        }

        //重新绘制主图上的折线（绘制顺序 画在最上面）
        public void BringMainChartSeriesToFront()
        {
            GetMainChartDetail().BringMainSeriesToFront();
            GetMainChartDetail().BringMainLegendToTop();
        }

        //获取日期（格林威治标准时间）所在主图的坐标（NaN代表不处在主图内）
        public FXChartDrawingPoint DateTimeToChartPoint(DateTime date, double price, FXChartDetail cd, string chart_name)
        {
            // The date becomes a timestamp, the timestamp a bar X index, and that index with the
            // price a pixel point; all three values go into the returned drawing point.
            long longDate;
            int intLocationX;
            Point point;
            FXChartDrawingPoint drawingPoint = null;

            try
            {
                // With a null detail or chart name nothing is built and null is returned, just as
                // when the conversion throws.
                if ((cd != null) && (chart_name != null))
                {
                    longDate = cd.DateTimeTransTimestamp(date);
                    intLocationX = cd.FindXIndexForTimestamp(longDate);
                    point = cd.PixelPointAt(intLocationX, price);

                    drawingPoint = new FXChartDrawingPoint(point, intLocationX, longDate, price, chart_name);
                }
            }
            catch (Exception e)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when converting date time to chart point!!!", e);
            }

            return drawingPoint;
        }
        #endregion 通用方法

        #region 指标图上标记 打开实例数据 关闭实例数据
        //添加指标图
        public bool AddIndexPicture(DateTime date, double price, FXChartEnumEx.ENUM_TRADETYPE tradeType, string tradeName = null)
        {
            bool isAdded = false;
            FXChartDrawingPicture indexPicture = null;
            List<FXChartDrawing> tmpListChartDrawing;
            FXChart.DrawingTool drawTools = DrawingTool.None;

            try
            {
                FXChartDetail decodeMainChartDetail = GetMainChartDetail();

                // Trade types outside these four fall back to OpenBuyTool, so an unmapped type
                // still draws, as an open-buy marker.
                switch (tradeType)
                {
                    case FXChartEnumEx.ENUM_TRADETYPE.OPEN_BUY:
                        drawTools = DrawingTool.OpenBuyTool;
                        break;

                    case FXChartEnumEx.ENUM_TRADETYPE.OPEN_SELL:
                        drawTools = DrawingTool.OpenSellTool;
                        break;

                    case FXChartEnumEx.ENUM_TRADETYPE.SETTLE_BUY:
                        drawTools = DrawingTool.SettleBuyTool;
                        break;

                    case FXChartEnumEx.ENUM_TRADETYPE.SETTLE_SELL:
                        drawTools = DrawingTool.SettleSellTool;
                        break;

                    default:
                        drawTools = DrawingTool.OpenBuyTool;
                        break;
                }

                // A null trade name selects the constructor with no name, while a real name is
                // handed to the picture so that RemoveIndexPicture and UpdateIndexPicture can find
                // it again by ObjectName.
                if (tradeName == null)
                {
                    indexPicture = new FXChartDrawingPicture(drawTools, this, defaultFontContent.font);//返回默认的索引文本（复盘）
                }
                else
                {
                    indexPicture = new FXChartDrawingPicture(tradeName, drawTools, this, defaultFontContent.font);//返回这笔交易的索引文本（实盘）
                }


                indexPicture.TradeInfomation(date, price);
                indexPicture.DrawPicture(drawLayer, date, price, decodeMainChartDetail);

                // Copy, add and swap means a loop already running over the old list reference
                // never sees it change mid-enumeration.
                lock (lockObj)
                {
                    tmpListChartDrawing = new List<FXChartDrawing>(listChartDrawing);
                    tmpListChartDrawing.Add(indexPicture);
                    listChartDrawing = tmpListChartDrawing;
                }

                //在图中标记指标图位置
                UpdateLineDrawing(indexPicture);

                // Reached only if nothing above threw; any failure is logged and false is
                // returned.
                isAdded = true;
            }
            catch (Exception e)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when adding index picture!!!", e);
            }

            return isAdded;
        }

        //清除指标图
        public bool RemoveIndexPicture(string tradeName = null)
        {
            List<FXChartDrawing> tmpListChartDrawing;
            bool isRemoveFinished = false;

            try
            {
                FXChartDrawingPicture indexPicture = null;

                // The scan runs outside the lock on whatever list is current and stops at the
                // first drawing whose ObjectName equals tradeName, so of several markers with one
                // name only the earliest is removed.
                foreach (FXChartDrawing drawing in listChartDrawing)
                {
                    if (drawing.ObjectName.Equals(tradeName))
                    {
                        indexPicture = (FXChartDrawingPicture)drawing;
                        // The drawn picture is cleared from drawLayer here, before the list entry
                        // is dropped below.
                        drawing.RemoveDrawnLineOnDrawyLayer(drawLayer);
                        break;
                    }
                }

                // With no match the list and layer stay as they were and false is returned.
                if (indexPicture != null)
                {
                    lock (lockObj)
                    {
                        tmpListChartDrawing = new List<FXChartDrawing>(listChartDrawing);
                        tmpListChartDrawing.Remove(indexPicture);
                        listChartDrawing = tmpListChartDrawing;
                    }

                    isRemoveFinished = true;

                    UpdateLineDrawing();
                }
            }
            catch (Exception e)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when removing index picture!!!", e);
            }

            return isRemoveFinished;
        }

        //更新指标图
        public bool UpdateIndexPicture(DateTime date, double price, FXChartEnumEx.ENUM_TRADETYPE tradeType, string tradeName = null)
        {
            bool isUpdateFinished = false;

            try
            {
                // The loop keeps the list reference it started with, so the swap done inside
                // RemoveIndexPicture does not disturb it, and break exits straight after.
                foreach (FXChartDrawing drawing in listChartDrawing)
                {
                    if (drawing.ObjectName.Equals(tradeName))
                    {
                        isUpdateFinished = true;
                        RemoveIndexPicture(tradeName);
                        break;
                    }
                }

                // A marker is re-added only when one with this name existed. Example: updating a
                // name that was never added returns false and adds nothing. The result of
                // AddIndexPicture is ignored, so true means the old marker was found and removed,
                // not that the new one was drawn.
                if (isUpdateFinished)
                {
                    AddIndexPicture(date, price, tradeType, tradeName);
                    UpdateLineDrawing();
                }
            }
            catch (Exception e)
            {
                Lanvibex.Logger.Log(EventLogLevel.Error, "Error when updating index picture!!!", e);
            }

            return isUpdateFinished;
        }

        #endregion 指标图上标记 打开实例数据 关闭实例数据
    }
}
