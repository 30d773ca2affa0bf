/*
 * Two result wrappers, one for general and one for admin ticket views. Each pairs a total count
 * with a ticket list that starts empty rather than null.
 */
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Library.ViewModels.SupportTickets;

public class SupportTicketDataModel
{
    public int Total { get; set; }
    public List<SupportTicketViewModel> Tickets { get; set; } = new List<SupportTicketViewModel>();
}

public class AdminSupportTicketDataModel
{
    public int Total { get; set; }
    public List<AdminSupportTicketViewModel> Tickets { get; set; } = new List<AdminSupportTicketViewModel>();
}
