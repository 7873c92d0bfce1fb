/*
 * Same sender-only, void-returning signature as ConfirmTicketHandler, declared as a separate type.
 */
namespace Lanvibex.MideNia.Tickets
{
    public delegate void ConfirmTicketHandlerV2(object sender);
}
