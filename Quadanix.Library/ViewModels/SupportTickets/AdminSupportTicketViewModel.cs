namespace Quadanix.Library.ViewModels.SupportTickets
{
    /// <summary>
    /// Row model of sp_GetAllSupportTicketsForAdmin: property names are the procedure's column names.
    /// </summary>
    public class AdminSupportTicketViewModel
    {
        public Guid TicketId { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }
        public byte UserType { get; set; }
        public string? UserName { get; set; }
        public byte TicketStatus { get; set; }
        public string? StatusText { get; set; }
        public string? AdminComment { get; set; }
        public bool ViewByAdmin { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
