using System.Windows.Forms;

namespace Lanvibex.MideNia.Tickets
{
    /// <summary>
    /// The one-cancels-other part of a tab page of the combined open ticket (see
    /// IFXOpenCombineTabPage.GetOCOControl); the ticket windows that fill it are not part of this
    /// program yet.
    /// </summary>
    public class OCOControl : UserControl
    {
    }
}
