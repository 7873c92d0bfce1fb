/*
 * Declares a callback type taking only a sender object and returning void.
 */
namespace Lanvibex.MideNia.Tickets
{
    public delegate void ConfirmTicketHandler(object sender);
}
