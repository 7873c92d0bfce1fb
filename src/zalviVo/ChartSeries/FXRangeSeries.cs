/*
 * Declares a series type deriving from FXSeries that adds nothing beyond a parameterless
 * constructor.
 */
using System.Windows.Forms.DataVisualization.Charting;

namespace zalviVo.ChartSeries {
    public class FXRangeSeries : FXSeries {
        /// <summary>
        /// 기본 생성자
        /// </summary>
        public FXRangeSeries() {
        }
    }
}
