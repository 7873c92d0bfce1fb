/*
 * Builds single strip lines for a Forex chart, each marking one numeric axis position as a border
 * line with no filled band. Both constructors share the same placement and transparency setup.
 * They differ only in whether the border style and color come from the class defaults or from the
 * caller. DataIndex is not set by either constructor.
 */
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;

namespace zalviVo
{
    //================================================================================
    /// <summary>
    /// 
    /// Forex専用のストリップラインクラスです。
    /// 
    /// </summary>
    //================================================================================
    public class FXStripLine : StripLine
    {
        //=======================================================
        // フィールド
        //=======================================================

        //:--------------------------------------------------
        // デフォルトのボーダースタイル。
        public const ChartDashStyle DEFAULT_LINE_STYLE = ChartDashStyle.Dash;

        // デフォルトのボーダーの幅。
        public const int DEFAULT_BORDER_WIDTH = 1;

        // デフォルトのボーダーの色。
        public static readonly Color DEFAULT_BORDER_COLOR = Color.FromArgb(0, Color.White);

        // The data point index the line marks, when it marks one.
        public int DataIndex { get; set; }
        //:--------------------------------------------------

        //=======================================================
        // コンストラクタ
        //=======================================================

        //================================================================================
        /// <summary>
        /// 
        /// 必要な値を引数で受けるコンストラクタ。
        /// 
        /// </summary>
        /// <param name="value">ストリップラインの絶対値。</param>
        /// <param name="text">ストリップラインのテキスト。</param>
        /// <param name="tag">ストリップラインのラベル。</param>
        //================================================================================
        public FXStripLine(double value, string text, string tag)
        {
            BorderDashStyle = DEFAULT_LINE_STYLE;

            // The default border color has alpha 0, so a line made by this constructor stays
            // invisible until its BorderColor is changed.
            BorderColor = FXStripLine.DEFAULT_BORDER_COLOR;

            // An Interval of 0 makes the chart draw a single line at IntervalOffset instead of
            // repeating it; for example, value 1.2345 yields one line at 1.2345 on the axis.
            Interval = 0;
            IntervalOffset = value;              // ストリップラインの位置
            // Number types make the chart read the offset as a plain axis value rather than a date
            // or time unit.
            IntervalOffsetType = DateTimeIntervalType.Number;
            IntervalType = DateTimeIntervalType.Number;

            // The fill and text colors both have alpha 0, so the band and the Text are drawn fully
            // transparent.
            BackColor = Color.FromArgb(0, Color.White);
            ForeColor = Color.FromArgb(0, Color.White);

            // A zero strip width leaves no band, so only the border shows, as a line.
            StripWidth = 0;                 // 帯の太さ

            // Far alignment places the text on the far side of the line.
            TextLineAlignment = StringAlignment.Far;
            Text = text;                    // テキスト

            // Tag stores the label string as an object, so readers must cast it back to string.
            Tag = tag;    // タグ
        }

        //================================================================================
        /// <summary>
        /// 
        /// 必要な値を引数で受けるコンストラクタ。
        /// 
        /// </summary>
        /// <param name="value">ストリップラインの絶対値。</param>
        /// <param name="text">ストリップラインのテキスト。</param>
        /// <param name="tag">ストリップラインのラベル。</param>
        /// <param name="lineStyle">ラインスタイル。</param>
        /// <param name="nBorderWidth">ボーダー幅。</param>
        /// <param name="borderColor">ボーダーの色。</param>
        //================================================================================
        public FXStripLine(double value, string text, string tag, ChartDashStyle lineStyle, int nBorderWidth, Color borderColor)
        {
            BorderDashStyle = lineStyle;

            BorderWidth = nBorderWidth;

            // The caller's style, width and color are used as given, with no fallback to the
            // defaults.
            BorderColor = borderColor;

            // Placement and transparency match the first constructor, so both overloads position
            // the line in the same way.
            Interval = 0;
            IntervalOffset = value;              // ストリップラインの位置
            IntervalOffsetType = DateTimeIntervalType.Number;
            IntervalType = DateTimeIntervalType.Number;

            BackColor = Color.FromArgb(0, Color.White);
            ForeColor = Color.FromArgb(0, Color.White);

            StripWidth = 0;                 // 帯の太さ

            TextLineAlignment = StringAlignment.Far;
            Text = text;                    // テキスト

            Tag = tag;    // タグ
        }
    }
}
