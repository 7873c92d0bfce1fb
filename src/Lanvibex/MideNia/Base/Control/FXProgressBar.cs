using System.Windows.Forms;
using System.ComponentModel;

namespace Lanvibex.MideNia.Base.Control
{
    [DesignerCategory("")]
    public class FXProgressBar : ProgressBar
    {
        /// <summary>
        /// Sets the value one above the target first and then the target, so the bar jumps straight
        /// to the new position rather than animating towards it.
        /// </summary>
        public void UpdateValue(int value)
        {
            if (value < this.Maximum)
            {
                Value = value + 1;
                Value = value;
            }
            else
            {
                // At or past Maximum there is no room for value + 1, so Maximum is raised to value + 1
                // for the step and then set to value, which leaves the bar full.
                Maximum = value + 1;
                Value = value + 1;
                Maximum = value;
            }
        }
    }
}
