/*
 * Abstract base for one chart bar: a long timestamp, nullable open, high, low and close prices
 * with text forms, and a volume, plus update and equality methods that subclasses implement.
 */
namespace zalviVo
{
	public abstract class FXChartData
	{
		public abstract long Timestamp { get; }
		public abstract string TimestampDesc { get; }
		public abstract string FullTimestampDesc { get; }
		public abstract string DateDesc { get; }
		/// <summary>
		/// The price getters are nullable, so any of the four may be absent; callers must check
		/// before doing arithmetic.
		/// </summary>
		public abstract double? Open { get; }
		public abstract double? High { get; }
		public abstract double? Low { get; }
		public abstract double? Close { get; }
		public abstract string OpenDesc { get; }
		public abstract string HighDesc { get; }
		public abstract string LowDesc { get; }
		public abstract string CloseDesc { get; }
		public abstract long Volume { get; }


        public abstract void UpdateHigh(double high);
        public abstract void UpdateLow(double low);
        public abstract void UpdateOpen(double Open);
        public abstract void UpdateClose(double Close);
		public abstract void UpdateVolume(long Volume);
        public abstract bool IsEqual(FXChartData otherData);
	}
}
