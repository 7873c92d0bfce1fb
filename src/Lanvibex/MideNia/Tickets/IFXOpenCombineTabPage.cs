using System.Linq;
using System.Windows.Forms;

namespace Lanvibex.MideNia.Tickets
{
    /// <summary>
    /// Contract for a tab page in the combined open ticket. GetSizeAllocation returns
    /// SizeAllocation, while the V2 interface returns SizeAllocationV2.
    /// </summary>
    public interface IFXOpenCombineTabPage
    {
        /// <summary>
        /// To set the size allocation from OCO to ticket.
        /// </summary>
        void SetSizeAllocation();
        /// <summary>
        /// To set the selected product to the ticket.
        /// </summary>
        void SetSelectedProduct(int nMarketCode);
        /// <summary>
        /// Get the size allocation information.
        /// </summary>
        SizeAllocation GetSizeAllocation();
        /// <summary>
        /// Get the OCOControl from OCO.
        /// </summary>
        OCOControl GetOCOControl();
        /// <summary>
        /// Get the tabPageControl from OCO.
        /// </summary>
        UserControl GetControl();
        /// <summary>
        /// Raise when OpenTicket form closing.
        /// </summary>
        void OnOpenTicketClosing();
    }
}
