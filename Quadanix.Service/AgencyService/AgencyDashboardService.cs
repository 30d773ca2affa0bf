/*
 * Fetches agency dashboard data by passing the AgencyDashboardRequest and the agency's Guid to the
 * dashboard repository's GetAgencyDashboardDataAsync. The agency is chosen by that id argument,
 * and the repository's ResponseViewModel is returned unchanged.
 */
using Quadanix.Interface.Repository.AgencyRepository;
using Quadanix.Interface.Services.AgencyServices;
using Quadanix.Library.ViewModels.AgencyDashboard;
using Quadanix.Library.ViewModels.Common;
using System;
using System.Threading.Tasks;

namespace Quadanix.Service.AgencyService
{
    public class AgencyDashboardService : IAgencyDashboardService
    {
        private readonly IAgencyDashboardRepository _dashboardRepository;

        public AgencyDashboardService(IAgencyDashboardRepository dashboardRepository)
        {
            _dashboardRepository = dashboardRepository;
        }

        public async Task<ResponseViewModel> GetAgencyDashboardAsync(AgencyDashboardRequest request, Guid AgencyId)
        {
            return await _dashboardRepository.GetAgencyDashboardDataAsync(request, AgencyId);
        }
    }
}
