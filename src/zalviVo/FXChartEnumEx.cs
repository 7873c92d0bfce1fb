/*
 * Enums naming chart object kinds, line, font and alignment styles, anchors and corners, and
 * property keys split by value type (string, integer, double, object), plus raw-price and
 * trade-type selectors. Every enum except ENUM_RAWDATA and ENUM_TRADETYPE begins with an unknown
 * member at -1, so 0 is the first real value.
 */
namespace zalviVo
{
	public class FXChartEnumEx
	{
		public enum ENUM_OBJECT
		{
			/// <summary>
			/// The members after this one count up from 0 with no explicit values, so OBJ_TREND is
			/// 0 and OBJ_TRENDBYANGLE is 16; inserting or reordering a member shifts every later
			/// number. These numbers also differ from FXChart.DrawingTool, where TrendLine is 1.
			/// </summary>
			OBJ_UNKNOWN = -1
			,OBJ_TREND
			,OBJ_PROJECTEDTREND
			,OBJ_PARALLEL
			,OBJ_PROJECTEDPARALLEL
			,OBJ_HLINE
			,OBJ_ARC
			,OBJ_FAN
			,OBJ_RETRACEMENT
			,OBJ_CYCLE
			,OBJ_OPEN_BUY
			,OBJ_OPEN_SELL
			,OBJ_SETTLE_BUY
			,OBJ_SETTLE_SELL
			,OBJ_TEXT
			,OBJ_BITMAP
			,OBJ_VLINE
			,OBJ_TRENDBYANGLE

			,OBJ_REGRESSION
			,OBJ_CHANNEL
			,OBJ_STDDEVCHANNEL
			,OBJ_GANNLINE
			,OBJ_GANNFAN
			,OBJ_GANNGRID
			,OBJ_FIBO
			,OBJ_FIBOTIMES
			,OBJ_FIBOFAN
			,OBJ_FIBOARC
			,OBJ_EXPANSION
			,OBJ_FIBOCHANNEL
			,OBJ_RECTANGLE
			,OBJ_ELLIPSE
			,OBJ_PITCHFORK
			,OBJ_ARROW
			,OBJ_LABEL
			,OBJ_TRIANGLE
			,OBJ_ORDER_ARROW
		}

		public enum ENUM_LINE_STYLE
		{
			STYLE_UNKNOWN = -1,
			STYLE_SOLID,
			STYLE_DASH,
			STYLE_DOT,
			STYLE_DASHDOT,
			STYLE_DASHDOTDOT
		}

		public enum ENUM_ALIGN_MODE
		{
			ALIGN_UNKNOWN = -1,
			ALIGN_LEFT,
			ALIGN_CENTER,
			ALIGN_RIGHT
		}

		public enum ENUM_ANCHOR_POINT
		{
			ANCHOR_UNKNOWN = -1,
			ANCHOR_LEFT_LOWER,
			ANCHOR_LEFT,
			ANCHOR_LEFT_UPPER,
			ANCHOR_LOWER,
			ANCHOR_CENTER,
			ANCHOR_UPPER,
			ANCHOR_RIGHT_LOWER,
			ANCHOR_RIGHT,
			ANCHOR_RIGHT_UPPER,
		}

		public enum ENUM_BASE_CORNER
		{
			CORNER_UNKNOWN = -1,
			CORNER_LEFT_UPPER,
			CORNER_LEFT_LOWER,
			CORNER_RIGHT_LOWER,
			CORNER_RIGHT_UPPER
		}  

		public enum ENUM_ARROW_ANCHOR
		{
			ANCHOR_UNKNOW = -1,
			ANCHOR_NONE,
			ANCHOR_TOP,
			ANCHOR_BOTTOM
		}

		public enum ENUM_FONT_STYLE
		{
			FONT_UNKNOWN = -1,
			FONT_REGULAR,
			FONT_BOLD,
			FONT_ITALIC,
			FONT_STRIKEOUT,
			FONT_UNDERLINE
		}

		public enum ENUM_OBJECT_PROPERTY_STRING
		{
			OBJPROP_UNKNOWN = -1,
			OBJPROP_NAME,
			OBJPROP_TEXT,
			OBJPROP_TOOLTIP,
			OBJPROP_LEVELTEXT,
			OBJPROP_FONT,
		}

		public enum ENUM_OBJECT_PROPERTY_INTEGER
		{
			OBJPROP_UNKNOWN = -1,
			OBJPROP_COLOR,
			OBJPROP_STYLE,
			OBJPROP_WIDTH,
			/// <summary>
			/// Explicit values leave 3, 7, 11, 18 and 27 unused, so these keys are not a dense
			/// index; for example, OBJPROP_ANCHOR is 20 because TIMEFRAMES restarts the count at
			/// 19.
			/// </summary>
			OBJPROP_HIDDEN = 4,
			OBJPROP_TEXT_HIDDEN,
			OBJPROP_SELECTED,
			OBJPROP_TYPE = 8,
			OBJPROP_TIME,
			OBJPROP_SELECTABLE,
			OBJPROP_LEVELS = 12,
			OBJPROP_LEVELCOLOR,
			OBJPROP_LEVELSTYLE,
			OBJPROP_LEVELWIDTH,
			OBJPROP_ALIGN,
			OBJPROP_FONTSIZE,
			OBJPROP_TIMEFRAMES = 19,
			OBJPROP_ANCHOR,
			OBJPROP_XDISTANCE,
			OBJPROP_YDISTANCE,
			OBJPROP_XSIZE,
			OBJPROP_YSIZE,
			OBJPROP_XOFFSET,
			OBJPROP_YOFFSET,
			OBJPROP_CORNER = 28
		}

		public enum ENUM_OBJECT_PROPERTY_DOUBLE
		{
			OBJPROP_UNKNOWN = -1,
			OBJPROP_PRICE,
			OBJPROP_LEVELVALUE,
			OBJPROP_SCALE,
			OBJPROP_ANGLE,
			OBJPROP_DEVIATION
		}

		public enum ENUM_OBJECT_PROPERTY_OBJECT
		{
			OBJPROP_UNKNOWN = -1,
			/// <summary>
			/// TIME1 is 0 implicitly and PRICE3 skips 4. Values fall in bands: 0–5 for time and
			/// price members, 6–15 for style members, 100–102 for font size and distances, 200–203
			/// for level members, and FIRSTLEVEL at 210.
			/// </summary>
			OBJPROP_TIME1,
			OBJPROP_PRICE1 = 1,
			OBJPROP_TIME2,
			OBJPROP_PRICE2,
			OBJPROP_PRICE3 = 5,
            OBJPROP_COLOR ,
            OBJPROP_STYLE ,
            OBJPROP_WIDTH ,
            OBJPROP_ANGLE = 13,
            OBJPROP_TIMEFRAMES = 15,
            OBJPROP_FONTSIZE = 100,
            OBJPROP_XDISTANCE ,
            OBJPROP_YDISTANCE ,
            OBJPROP_FIBOLEVELS = 200,
            OBJPROP_LEVELCOLOR ,
            OBJPROP_LEVELSTYLE ,
            OBJPROP_LEVELWIDTH ,
            OBJPROP_FIRSTLEVEL = 210
		}

		public enum ENUM_RAWDATA
		{
			DATA_HIGH = 0,
			DATA_LOW,
			DATA_OPEN,
			DATA_CLOSE
		}

		public enum ENUM_TRADETYPE
		{
			OPEN_BUY = 0,
			OPEN_SELL,
			SETTLE_BUY,
			SETTLE_SELL
		}
    }
}
