/*
 * Pairs a market code with a description for a product; only the constructor sets the two values.
 */
using System;

namespace zalviVo.Data {
    public class FXChartProductData {
        public int MarketCode { get; private set; }
        public String Desc { get; private set; }

        public FXChartProductData(int marketCode, String desc) {
            MarketCode = marketCode;
            Desc = desc;
        }
    }
}
