/*
 * Holds a High and Low pair, starting at opposite double extremes.
 */
namespace zalviVo
{
    public class FXRangeChartData
    {
		public double High = double.MinValue;
		public double Low  = double.MaxValue;
	}
}
