/*
 * Holds a menu entry's integer key and description, which are fixed at construction because their
 * setters are private.
 */
using System;
using System.Resources;
using zalviVo.ChartDetail;
using System.Drawing;

namespace zalviVo.Data {
    public class FXChartMenuData {

        public int Key { get; private set; }
        public String Desc { get; private set; }
        public Image Image { get; private set; }

        public FXChartMenuData(int key, String desc) {
            Key = key;
            Desc = desc;
        }
        
        /// <summary>
        /// Joins key and description with a comma, so key 3 and description Line give "3,Line".
        /// </summary>
        public override String ToString() {
            return Key + "," + Desc;
        }

    }
}
