/*
 * A panel that keeps its scroll position when a child control gets focus.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Lanvibex.MideNia.Base.Control
{
    /// <summary>
    /// FXGridContainer
    /// </summary>
    public class FXGridContainer : Panel
    {
        /// <summary>
        /// ScrollToControl
        /// </summary>
        /// <param name="activeControl">activeControl</param>
        protected override Point ScrollToControl(System.Windows.Forms.Control activeControl)
        {
            // Returning the current display location means the panel does not scroll to bring the
            // newly focused control into view.
            return this.DisplayRectangle.Location;
        }
        /// <summary>
        /// FXGridContainer
        /// </summary>
        public FXGridContainer()
        {
        }
    }
}
