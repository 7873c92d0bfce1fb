using System.Linq;
using System.Windows.Forms;

namespace Lanvibex.MideNia.Tickets
{
    /// <summary>
    /// Same members as IFXOpenCombineTabPage except that GetSizeAllocation returns
    /// SizeAllocationV2, so one class can implement both.
    /// </summary>
    public interface IFXOpenCombineTabPageV2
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
        SizeAllocationV2 GetSizeAllocation();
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
