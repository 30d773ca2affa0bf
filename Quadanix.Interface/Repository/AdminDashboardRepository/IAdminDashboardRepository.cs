/*
 * A single asynchronous query of admin dashboard data for one user's Guid, wrapped in a
 * ResponseViewModel.
 */
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Interface.Repository.AdminDashboardRepository
{
    public interface IAdminDashboardRepository
    {
        Task<ResponseViewModel> GetAdminDashboardDataAsync(Guid userId);
    }
}
