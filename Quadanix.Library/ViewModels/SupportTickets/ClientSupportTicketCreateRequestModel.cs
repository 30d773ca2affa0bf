/*
 * New support ticket from a client: a required description and an optional title.
 */
namespace Quadanix.Library.ViewModels.SupportTickets
{
    public class ClientSupportTicketCreateRequestModel
    {
        public string Description { get; set; }
        public string? Title { get; set; }
    }
}
