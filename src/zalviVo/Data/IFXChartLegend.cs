using System;
using System.Collections.Generic;
using zalviVo.Drawing;

namespace zalviVo.Data
{
    /// <summary>
    /// Base class for chart legends.
    /// </summary>
    public abstract class IFXChartLegend
    {
        #region abstracts
        /// <summary>
        /// To identify it.
        /// </summary>
        public abstract String LegendIdentifier();

        /// <summary>
        /// To identify it to the public.
        /// </summary>
        public abstract String LegendName();


        /// <summary>
        /// Gets the legend entries for an indicator.
        /// </summary>
        /// <param name="x">Index of the indicator.</param>
        /// <returns>A list of FX chart text.</returns>
        public abstract List<FXLegendText> LegendAtIndex(int x);
        #endregion
    }
}
