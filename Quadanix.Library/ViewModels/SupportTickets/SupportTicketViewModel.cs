/*
 * Names a support ticket view type that holds no data of its own.
 */
namespace Quadanix.Library.ViewModels.SupportTickets
{
    public class SupportTicketViewModel
    {
    }
}
