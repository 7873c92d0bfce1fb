/*
 * Radial gauge control that adds nothing to RadRadialGauge beyond its own type.
 */
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Gauges;
using System.Windows.Forms;

namespace Lanvibex.MideNia.Base.Control.FXTelerik
{
    public class FXTGaugeControl : RadRadialGauge
    {
        public FXTGaugeControl()
        {
        }
    }
}
