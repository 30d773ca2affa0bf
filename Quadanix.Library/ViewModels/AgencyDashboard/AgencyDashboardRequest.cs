/*
 * Holds two optional dates, FromDate and ToDate, for an agency dashboard request.
 */
namespace Quadanix.Library.ViewModels.AgencyDashboard
{
    public class AgencyDashboardRequest
    {
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
