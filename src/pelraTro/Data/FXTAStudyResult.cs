using System;
using System.Linq;
using System.Collections.Generic;
using zalviVo;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

namespace pelraTro.Data
{
    /// <summary>
    /// Holds one study's output as either a nullable double series or a list of ranges, plus how to
    /// draw it; resultType says which one applies.
    /// </summary>
    public class FXTAStudyResult
    {
        public string Identifier { get; private set; }
        public FXTAResultType resultType;
        public enum FXTAResultType
        {
            RESULT_DOUBLE,
            RESULT_RANGE,

            // Other names callers use for the plain value sets.
            StudyResult0 = RESULT_DOUBLE, Foundation = RESULT_DOUBLE, BOL_MIDDLE_BAND = RESULT_DOUBLE,
        }

        /// We specify whether to display legend or not.
        /// If null, then no legend is displayed.
        /// If not null, then a legend is shown with 
        /// the given display title
        public string LegendTitle { get; set; }
        
        /// <summary>
		/// This is a list of doubles that represents
		/// the calculated result
		/// </summary>
        public List<double?> ResultSet { get; set; }


        /// <summary>
        /// This is a list of FXRangeChartData that represent 
        /// the calculated result.
        /// Used to store unbounded, non-contiguous data
        /// </summary>
        public List<FXRangeChartData> ResultSetRange { get; set; } 

        /// <summary>
        /// Color to use for presenting the result
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// The chart type to use when drawing the 
        /// results
        /// </summary>
        public FXChartConst.FXChartType ChartType { get; set; }

        /// <summary>
        /// Border width of the plotted lines
        /// </summary>
        public int? nBorderWidth { get; set; }

        /// <summary>
        /// Line style of the plotted lines
        /// </summary>
        public ChartDashStyle? lineStyle { get; set; }

        /// <summary>
        /// The result set is kept as passed in, not copied, so later changes to that list show up
        /// here and the reverse; it may be null.
        /// </summary>
        public FXTAStudyResult(string identifier,
            List<double?> resultSet, 
            Color color,
            FXChartConst.FXChartType chartType,
            string legendTitle)
        {
            this.Identifier = identifier;
            this.ResultSet = resultSet;
            this.Color = color;
            this.ChartType = chartType;
            this.LegendTitle = legendTitle;
        }


        /// <summary>
        /// Create an FXTAStudyResult object with a null result set.
        /// Useful for storing results incrementally when new data
        /// arrives
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="color"></param>
        /// <param name="chartType"></param>
        /// <param name="legendTitle"></param>
        public FXTAStudyResult(string identifier,
            Color color,
            FXChartConst.FXChartType chartType,
            string legendTitle)
            : this(identifier, null, color, chartType, legendTitle)
        {
        }

        /// <summary>
        /// A null result set drawn as chartType, with an empty legend title.
        /// </summary>
        public FXTAStudyResult(string identifier, Color color, FXChartConst.FXChartType chartType)
            : this(identifier, null, color, chartType, "")
        {
        }

        /// <summary>
        /// A result set drawn as the default line, with an empty legend title.
        /// </summary>
        public FXTAStudyResult(string identifier, List<double?> resultSet, Color color)
            : this(identifier, resultSet, color, default(FXChartConst.FXChartType), "")
        {
        }

        /// <summary>
        /// Allows incremental updates to the calculated data
        /// </summary>
        /// <param name="index"></param>
        /// <param name="data"></param>
        public void UpdateResultSet(int index, double data)
        {
            // Overwrites an existing slot only; the index must already be within ResultSet, and a
            // null ResultSet throws.
            ResultSet[index] = data;
        }

        public void RemoveAt(int index)
        {
            ResultSet.RemoveAt(index);

            
        }

        /// <summary>
        /// Leaves ResultSet null rather than empty, so the next AddRange or UpdateResultSet throws
        /// until a new list is assigned.
        /// </summary>
        public void Clear()
        {
        	if (ResultSet != null)
        		ResultSet.Clear();
        	ResultSet = null;
        }
        
        public int Count()
        {
        	// Treats a null result set as empty, so Count is zero after Clear or the null-set
        	// constructor.
        	return ResultSet == null ? 0 : ResultSet.Count();
        }
        
        public double? ValueAt(int index)
        {
        	// Slots may hold null where the study has no value for that bar.
        	return ResultSet[index];
        }
        
        public void RemoveRange(int index, int count)
        {
        	this.ResultSet.RemoveRange(index, count);
        }


        public void AddRange(List<double?> collection)
        {
        	this.ResultSet.AddRange(collection);
        }
        
        
        /// <summary>
        /// ResultSetRange is never set by a constructor, so it must be assigned before this is
        /// called.
        /// </summary>
        public void AddRange(List<FXRangeChartData> collection)
        {
        	this.ResultSetRange.AddRange(collection);
        }
        
         public List<double?> GetRange(int index, int count)
        {
         	return this.ResultSet.GetRange(index, count);
        }
    }
}
