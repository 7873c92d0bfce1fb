/*
 * Holds an immutable chart view key of view id, market code, interval and point count, set once by
 * the constructor. EqualsChartType compares only market code and interval, EqualsView compares
 * only view id, and Equals requires all four fields to match. The static getters cast an object
 * argument and read one field each.
 */
namespace zalleVan.Chart {
	/**
	 * Chart type definition used in charting library and caching.
	 */

	public class ChartViewType {

		/// <summary>
		/// Chart view id
		/// </summary>
		public int ViewId {
			get;
			private set;
		}

		/// <summary>
		/// Symbol
		/// </summary>
		public int nMarketCode {
			get;
			private set;
		}

		/// <summary>
		/// Interval
		/// </summary>
		public int nInterval {
			get;
			private set;
		}

		/// <summary>
		/// # of data points
		/// </summary>
		public int nPoint {
			get;
			private set;
		}

		public ChartViewType(int nID, int nMarketCode, int nInterval, int nPoint) {
			this.ViewId = nID;
			this.nMarketCode = nMarketCode;
			this.nInterval = nInterval;
			this.nPoint = nPoint;
		}

		#region methods

		public virtual bool EqualsChartType(ChartViewType chartViewType) {

			// Two views with the same market code and interval but different ids or point counts
			// count as the same chart type.
			if (nMarketCode == chartViewType.nMarketCode && nInterval == chartViewType.nInterval)
				return true;

			return false;
		}

		public virtual bool EqualsView(ChartViewType chartViewType) {
			return GetViewId(chartViewType) == ViewId;
		}

		public override bool Equals(object o) {

			// A null or non-ChartViewType argument skips the checks and returns false.
			if (o is ChartViewType) {
				if (nMarketCode == GetMarketCode((ChartViewType)o))
					if (nInterval == GetInterval((ChartViewType)o))
						if (ViewId == GetViewId((ChartViewType)o))
							if (nPoint == GetPoint((ChartViewType)o))
								return true;
			}

			return false;
		}

		public override int GetHashCode() {

			// Summing keeps equal objects hashing alike, but different keys can collide, e.g.
			// (1,2,3,4) and (4,3,2,1) both give 10.
			return ViewId + nMarketCode + nInterval + nPoint;
		}
		#endregion

		// <summary>
		// nMarketCode
		// </summary>
		internal static int GetMarketCode(object chartViewType) {
			return ((ChartViewType)chartViewType).nMarketCode;
		}

		// <summary>
		// nInterval
		// </summary>
		internal static int GetInterval(object chartViewType) {
			return ((ChartViewType)chartViewType).nInterval;
		}

		// <summary>
		// ViewId
		// </summary>
		internal static int GetViewId(object chartViewType) {
			return ((ChartViewType)chartViewType).ViewId;
		}

		// <summary>
		// nPoint
		// </summary>
		internal static int GetPoint(object chartViewType) {
			return ((ChartViewType)chartViewType).nPoint;
		}
	}
}
