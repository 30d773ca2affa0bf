/*
 * Declares one call that returns the admin dashboard for a user Guid.
 */
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Interface.Services.AdminDashboardService
{
    public interface IAdminDashboardService
    {
        Task<ResponseViewModel> GetAdminDashboardAsync(Guid userId);
    }
}
