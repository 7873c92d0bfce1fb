/*
 * Two preference classes, one built on FXPositionPrefV2 and one on FXPositionPref, add the same
 * boolean IsQuickBinary setting. The setting is stored as text under the key "IsQuickBinary"
 * through the base class's GetPreference and SetPreference. Each class has two constructors: one
 * passes the base null, the other passes a given preference string.
 */
namespace Lanvibex.MideNia.Position.OpenOrderConsolidate
{
    using Lanvibex.OblaNor;

    /// <summary>
    /// 持仓管理期权价差修改保存字段V2
    /// </summary>
    public class FXOpenOrderGenOptionPrefV2 : FXPositionPrefV2
    {
        /// <summary>
        /// 是否开启快捷刷单
        /// </summary>
        public bool IsQuickBinary
        {
            get
            {
                string val = GetPreference("IsQuickBinary");
                // A missing key (null) reads as false. A stored value that bool.Parse does not
                // accept, i.e. anything but true or false in any case, throws FormatException.
                return val != null ? (bool.Parse(val)) : false;
            }

            set
            {
                // value.ToString() stores "True" or "False", which bool.Parse in the getter reads
                // back.
                SetPreference("IsQuickBinary", value.ToString());
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public FXOpenOrderGenOptionPrefV2()
            : base(null)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="prefString">配置信息</param>
        public FXOpenOrderGenOptionPrefV2(string prefString)
            : base(prefString)
        {
        }
    }

    /// <summary>
    /// 持仓管理期权价差修改保存字段
    /// </summary>
    public class FXOpenOrderGenOptionPref : FXPositionPref
    {
        /// <summary>
        /// 是否开启快捷刷单
        /// </summary>
        public bool IsQuickBinary
        {
            get
            {
                string val = GetPreference("IsQuickBinary");
                // Same null and parse rules as the V2 class's getter.
                return val != null ? (bool.Parse(val)) : false;
            }

            set
            {
                SetPreference("IsQuickBinary", value.ToString());
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public FXOpenOrderGenOptionPref()
            : base(null)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="prefString">配置信息</param>
        public FXOpenOrderGenOptionPref(string prefString)
            : base(prefString)
        {
        }
    }
}
