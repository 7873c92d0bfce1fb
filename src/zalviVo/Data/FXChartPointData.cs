/*
 * Pairs an integer key with a description for a chart point, both set once in the constructor.
 */
using System;

namespace zalviVo.Data {
    public class FXChartPointData {
        public int Key { get; private set; }
        public String Desc { get; private set; }

        public FXChartPointData(int key, String desc) {
            Key = key;
            Desc = desc;
        }
    }
}
