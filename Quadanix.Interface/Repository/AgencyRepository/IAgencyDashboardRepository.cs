/*
 * One asynchronous query for an agency's dashboard data, taking request filters plus the agency's
 * Guid.
 */
using Quadanix.Library.ViewModels.AgencyDashboard;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Interface.Repository.AgencyRepository
{
    public interface IAgencyDashboardRepository
    {
        Task<ResponseViewModel> GetAgencyDashboardDataAsync(AgencyDashboardRequest request, Guid AgencyId);
    }
}
