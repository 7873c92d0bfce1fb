/*
 * Holds one order's floating profit-and-loss figures: a market price, two exchange rates, a
 * floating P/L value and the market codes for the two rates. The decimal values stay null until
 * assigned. SetExchangeRateProduct fills code slot 1 or 2, chosen by rate type.
 */
namespace belriNo
{
	public class OrderFloatingPLDetail
	{
		/// <summary>
		/// ファイル名
		/// </summary>
		public static readonly string OBJECT_NAME = "OrderFloatingPLDetail";

		
		public OrderFloatingPLDetail()
		{
			// Both codes start at -1, not 0, and keep that value until SetExchangeRateProduct
			// assigns them.
			nExchangeRateProduct1 = -1;
			nExchangeRateProduct2 = -1;
		}
		
		#region プロパティ

        public decimal? numMarketPrice { get; set; }
        /// <summary>
        /// 為替レート１
        /// </summary>
        public decimal? numExchangeRate1 { get; set; }
        /// <summary>
        /// 为替レート２
        /// </summary>
        public decimal? numExchangeRate2 { get; set; }
        /// <summary>
        /// フロート損益
        /// </summary>
        public decimal? numFloatingPL { get; set; }
        /// <summary>
        /// 為替レート市場コード１
        /// </summary>
        public int nExchangeRateProduct1 { get; set; }
        /// <summary>
        /// 為替レート市場コード２
        /// </summary>
        public int nExchangeRateProduct2 { get; set; }
        /// <summary>
        /// 注文番号
        /// </summary>
        public long nOrderID { get; set; }
		#endregion
		
		public void  SetExchangeRateProduct(int nExchangeRateType, int nMarketCode)
		{
			switch (nExchangeRateType)
			{
				case 1: 
					nExchangeRateProduct1 = nMarketCode;
					break;
				
				case 2: 
					nExchangeRateProduct2 = nMarketCode;
					break;
				
				// Any other type, for example 3, is ignored, so both codes keep their current
				// values.
				default: 
					break;
				
			}
		}
	}
}
