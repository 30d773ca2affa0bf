/*
 * Holds the admin dashboard reply: one set of count and revenue figures plus a list of support
 * ticket entries, each of which can carry file name and URL pairs. These classes hold data only
 * and contain no logic.
 */
namespace Quadanix.Library.ViewModels.AdminDashboard
{
    public class AdminDashboardResponse
    {
        public DashboardKpiResponse KeyMetrics { get; set; }
        /// <summary>
        /// SupportTickets has no initializer, so it stays null unless assigned, unlike FileDetails
        /// below, which starts as an empty list.
        /// </summary>
        public List<SupportTicketDashboardItem> SupportTickets { get; set; }
    }

    public class DashboardKpiResponse
    {
        public int ActiveAgencies { get; set; }
        public int ActiveIndependentClients { get; set; }
        public int ActiveIndependentCaregivers { get; set; }
        public int CaregiversLookingForClients { get; set; }
        public int ClientsLookingForCaregivers { get; set; }
        /// <summary>
        /// Revenue totals are decimal while every count here is int.
        /// </summary>
        public decimal TotalRevenueFromClient { get; set; }
        public decimal TotalRevenueFromCaregiver { get; set; }
        public int TotalPendingSupportTicket { get; set; }
        public int TotalNewAgencyLead { get; set; }
    }

    public class SupportTicketDashboardItem
    {
        public Guid TicketId { get; set; }
        public string Username { get; set; }
        public string TicketTitle { get; set; }
        public string DescriptionPreview { get; set; }
        public string SubmittedBy { get; set; }
        public string AdminComment { get; set; }
        /// <summary>
        /// Status is a raw byte, and StatusText beside it is set on its own, so nothing here keeps
        /// the two in step.
        /// </summary>
        public byte Status { get; set; }

        /// <summary>
        /// The null! initializer only silences nullable warnings, so the value is still null until
        /// it is set.
        /// </summary>
        public string StatusText { get; set; } = null!;
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// Files is a single string, separate from the FileDetails list, and nothing here links the
        /// two.
        /// </summary>
        public string Files { get; set; }
        public List<FileDetails> FileDetails { get; set; } = new();
    }

    public class FileDetails
    {
        public string FileName { get; set; }
        public string FileUrl { get; set; }
    }
}
