/*
 * Admin-side contract for agency leads: create, delete, fetch one lead by its Guid or a filtered
 * grid page, export the filtered set, and change status. Every method is asynchronous and returns
 * a ResponseViewModel. The write methods also take the acting user's Guid.
 */
using Quadanix.Library.ViewModels.Agency;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Interface.Repository.AdminAgenciesLeadRepository
{
    public interface IAdminAgenciesLeadRepository
    {
        Task<ResponseViewModel> CreateAgencyLeadAsync(CreateAgencyLeadModel model, Guid createdBy);
        Task<ResponseViewModel> DeleteAgencyLeadAsync(Guid Id, Guid deletedBy);
        Task<ResponseViewModel> ExportAgencyLeadDataAsync(GridRequestFilterModel request);
        Task<ResponseViewModel> GetAgencyLeadByIdAsync(Guid id);
        Task<ResponseViewModel> GetAllAgenciesLeadListAsync(GridRequestFilterModel requestModel);
        Task<ResponseViewModel> UpdateAgenciesLeadStatusAsync(UpdateAgencyLeadStatusModel model, Guid updatedBy);
    }
}
