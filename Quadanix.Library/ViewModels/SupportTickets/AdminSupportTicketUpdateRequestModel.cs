/*
 * Requests for an admin to change a ticket's status with optional comments, or to edit only a
 * ticket's comments.
 */
namespace Quadanix.Library.ViewModels.SupportTickets
{
    public class AdminSupportTicketUpdateRequestModel
    {
        public Guid TicketId { get; set; }
        public string? AdminComments { get; set; }
        public byte Status { get; set; }
    }

    public class AdminSupportTicketEditCommentRequestModel
    {
        public Guid TicketId { get; set; }
        public string AdminComments { get; set; }
    }

}
