/*
 * Declares agency management: add, read one, list, update, change status, delete, and list the
 * caregivers or clients associated with an agency.
 */
using Quadanix.Library.ViewModels.Agency;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Common.MasterStatusModel;

namespace Quadanix.Interface.Services.AgencyServices
{
    public interface IAgencyService
    {
        /// <summary>
        /// Add and update take no acting-user Guid, unlike delete and the status change, which
        /// receive UpdatedBy.
        /// </summary>
        Task<ResponseViewModel> AddAdminAgencyAsync(AddAdminAgencyModel model);
        Task<ResponseViewModel> DeleteAdminAgencyAsync(Guid Id, Guid UpdatedBy);
        Task<ResponseViewModel> GetAdminAgencyByIdAsync(Guid id);
        Task<ResponseViewModel> GetAllAgencyAsync(GridRequestFilterModel request);
        Task<ResponseViewModel> GetAssociatedCaregiverList(Guid id);
        Task<ResponseViewModel> GetAssociatedClientList(Guid id);
        Task<ResponseViewModel> UpdateAdminAgencyAsync(UpdateAdminAgencyModel model);
        Task<ResponseViewModel> UpdateAdminAgencyStatusAsync(UpdateStatusModel model, Guid UpdatedBy);
    }
}
