using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
//needed for the lanvibex logger
using jaldaNia;

namespace zalviVo.ChartDrawing
{
    public class FXChartDrawingPoint
    {
        private static string chartPointSep = "CDP|CDP";
        int xValue;
        public int XValue
        {
            get
            {
                return xValue;
            }
            set
            {
                xValue = value;
            }
        }
        long timestamp;
        public long Timestamp
        {
            get
            {
                return timestamp;
            }
            private set
            {
                timestamp = value;
            }
        }
        double yValue;
        public double YValue
        {
            get
            {
                return yValue;
            }
            private set
            {
                yValue = value;
            }
        }
        private Point point;
        public Point Point
        {
            get
            {
                return point;
            }
            set
            {
                point = value; 
            }
        }
        private string chart;
        public string ChartIdentifier
        {
            get
            {
                return chart;
            }
            private set
            {
                chart = value;
            }
        }
        public FXChartDrawingPoint(Point mousePoint, int xValue, long timestamp, double yValue, string sChartIdentifier)
        {
            YValue = yValue;
            Point = mousePoint;
            Timestamp = timestamp;
            ChartIdentifier = sChartIdentifier;
            XValue = xValue;
        }
        /// <summary>
        /// wants the format "x, timestamp, y, chart identifier" joined by the point separator;
        /// returns null if not recognized or if the values cannot be parsed
        /// </summary>
        /// <param name="stringDesc"></param>
        public static FXChartDrawingPoint GetPointFromString(string stringDesc)
        {
            FXChartDrawingPoint toReturn = null;
            string[] splitString = null;

            // Parsing needs a non-null string, and entries that are empty are dropped by the
            // split, so an empty field shifts the later fields down by one. An empty chart
            // identifier therefore leaves only three fields, and the whole string is rejected.
            splitString = stringDesc.Split(new string[] { chartPointSep }, System.StringSplitOptions.RemoveEmptyEntries);

            // Any fields after the fourth are ignored, and fewer than four give null without
            // anything being logged.
            if(splitString.Length >= 4)
            {
                //time to parse!!
                try
                {
                    int xVal = int.Parse(splitString[0]);
                    long tStamp = long.Parse(splitString[1]);
                    // Parsing follows the current culture, as formatting does in
                    // StringDescription, so a string saved under one decimal separator may fail to
                    // parse under another.
                    double pertY = double.Parse(splitString[2]);
                    string chartIdentifier = splitString[3];
                    // The screen position is not stored in the string, so a parsed point gets (-1,
                    // -1) until the caller sets Point.
                    toReturn = new FXChartDrawingPoint(new Point(-1, -1), xVal, tStamp, pertY, chartIdentifier);
                }
                catch(Exception excep)
                {
                    // A number that cannot be parsed or is out of range is logged and turned into
                    // null, so callers only ever see null and never an exception from the parse.
                    toReturn = null;
                    Lanvibex.Logger.Log(EventLogLevel.Critical, "Error when getting point from string!!!", excep);
                }
                
            }
            return toReturn;
        }
        /// <summary>
        /// function to update the chart identifier in case 
        /// the objects are exchanged between multiple charts
        /// (copied into a buffer)
        /// </summary>
        public void UpdateChartIdentifier(string newIdentifier)
        {
            if(this.ChartIdentifier != newIdentifier)
                this.ChartIdentifier = newIdentifier;
        }
        /// <summary>
        /// let it create a description string for it to be pasted into settings
        /// </summary>
        public virtual string StringDescription()
        {
            StringBuilder sb = new StringBuilder();
            // The field order here must match the indexes read by GetPointFromString. For example,
            // 12, 5000, 1.25 and "EURUSD" become "12CDP|CDP5000CDP|CDP1.25CDP|CDPEURUSD".
            sb.Append(XValue).Append(chartPointSep).Append(Timestamp).Append(chartPointSep).Append(YValue)
                .Append(chartPointSep).Append(ChartIdentifier);
            return sb.ToString();
        }

    }
}
