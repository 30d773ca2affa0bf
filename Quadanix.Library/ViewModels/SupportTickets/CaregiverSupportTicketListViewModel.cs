/*
 * List shapes for a caregiver's support tickets. Each ticket carries status, admin comment and
 * attached files, both as one string of names and as name-and-URL pairs. A wrapper pairs the
 * tickets with a total, and its ticket list starts empty.
 */
namespace Quadanix.Library.ViewModels.SupportTickets
{
    public class CaregiverSupportTicketListViewModel
    {
        public Guid TicketId { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }
        public byte TicketStatus { get; set; }
        public string? FileNames { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned, unlike Tickets below.
        /// </summary>
        public List<FileDetailModel> FileDetails { get; set; }

        public string? AdminComment { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    public class FileDetailModel
    {
        public string? FileName { get; set; }
        public string? FileUrl { get; set; }
    }

    public class CaregiverSupportTicketDataModel
    {
        public int Total { get; set; }
        public List<CaregiverSupportTicketListViewModel> Tickets { get; set; } = new List<CaregiverSupportTicketListViewModel>();
    }
}
