/*
 * Supplies admin dashboard data by passing the caller's user id to the dashboard repository's
 * GetAdminDashboardDataAsync and returning its ResponseViewModel as is; the service holds no state
 * beyond that repository.
 */
using Quadanix.Interface.Repository.AdminDashboardRepository;
using Quadanix.Interface.Services.AdminDashboardService;
using Quadanix.Library.ViewModels.Common;
using System;
using System.Threading.Tasks;

namespace Quadanix.Service.AdminDashboardService
{
    public class AdminDashboardService : IAdminDashboardService
    {
        private readonly IAdminDashboardRepository _dashboardRepository;

        public AdminDashboardService(IAdminDashboardRepository dashboardRepository)
        {
            _dashboardRepository = dashboardRepository;
        }

        public async Task<ResponseViewModel> GetAdminDashboardAsync(Guid userId)
        {
            return await _dashboardRepository.GetAdminDashboardDataAsync(userId);
        }
    }
}
