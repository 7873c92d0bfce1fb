/*
 * Parent-control designer for FXScrollPanel that, after base setup, makes its ContentPanel a
 * design surface so controls can be dropped into it.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Lanvibex.MideNia.Base.Control
{
    class myControlDesigner : ParentControlDesigner
    {
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            var uc = component as FXScrollPanel;
            EnableDesignMode(uc.ContentPanel, "ContentPanel");
        }
    }
}
