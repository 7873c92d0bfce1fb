using System;

namespace velveVan.Trade
{
    /// <summary>
    /// Only the two static instances exist, with Type 1 for a partial fill and 2 for a full fill.
    /// </summary>
    public class FillType : TypeModel
    {
        /// <summary>
        /// Partial Fill
        /// </summary>
        public static readonly FillType PARTIAL = new FillType() { Type = 1, Desc = "Partially Fill" };

        /// <summary>
        /// Full Fill
        /// </summary>
        public static readonly FillType FULL = new FillType() { Type = 2, Desc = "Fully Fill" };
    }
}
