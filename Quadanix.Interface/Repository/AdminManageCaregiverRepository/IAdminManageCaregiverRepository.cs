/*
 * Admin contract over caregivers: a paged grid list and an export sharing one filter model, a
 * lookup by Guid, and a status change that also records the updating user's Guid. All methods
 * return a ResponseViewModel asynchronously.
 */
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Common.MasterStatusModel;

namespace Quadanix.Interface.Repository.AdminManageCaregiverRepository
{
    public interface IAdminManageCaregiverRepository
    {
        Task<ResponseViewModel> ExportCaregiverDataAsync(GridRequestFilterModel request);
        Task<ResponseViewModel> GetAdminCaregiverByIdAsync(Guid id);
        Task<ResponseViewModel> GetAllCaregiverListAsync(GridRequestFilterModel request);
        Task<ResponseViewModel> UpdateAdminCaregiverStatusAsync(UpdateStatusModel model,Guid UpdatedBy);
    }
}
