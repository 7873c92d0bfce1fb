namespace zalviVo
{
	public class FXChartConst
	{
		/// <summary>
		/// Chart area names; these fields are static but not readonly, so assigning one changes the
		/// name every later lookup uses.
		/// </summary>
		public static string MAIN_CHART = "MainChart";
		public static string SUB_CHART1 = "SubChart1";
		public static string SUB_CHART2 = "SubChart2";
		public static string SUB_CHART3 = "SubChart3";
        public static string DRAWING_ID_PREFIX = "Drawing-";

		public enum    FXChartType
		{
			LINE = 0, 
			CANDLE,
			/// <summary>
			/// CANDLE is 1 and OHLC is set to 3, so the value 2 has no name here.
			/// </summary>
			OHLC = 3,
			BAR,
			DOT,
			AREA,
			COLUMN,
            RANGE,              

            // Other names callers use for the same drawing types. None is a buffer whose style is
            // not set yet, drawn as the default line.
            Line = LINE, Normal = LINE, FXLineChart = LINE, LINE_SERIES = LINE, LINE_REAL_TIME = LINE, None = LINE,
            Column = COLUMN, HISTOGRAM = COLUMN, HISTOGRAM_NO_ZERO_ORIGIN = COLUMN,
            Range = RANGE, TYPE_RANGE = RANGE,
            FXSplineArea = AREA, SPLINESTEPAREA = AREA,
            CATEGORICAL = DOT,
		}

		public enum FXChartZoomType
		{
			Linear = 0,
			Magnification = 1
		}
	}
}
