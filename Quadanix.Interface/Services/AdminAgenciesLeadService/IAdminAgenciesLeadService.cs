/*
 * Declares admin handling of agency leads: create, read one, list, export, update status and
 * delete. The list and export both take a GridRequestFilterModel. Each write takes a Guid, named
 * createdBy for both create and delete and updatedBy for the status change.
 */
using Quadanix.Library.ViewModels.Agency;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Interface.Services.AdminAgenciesLeadService
{
    public interface IAdminAgenciesLeadService
    {
        Task<ResponseViewModel> CreateAgencyLeadAsync(CreateAgencyLeadModel model, Guid createdBy);
        Task<ResponseViewModel> DeleteAgencyLeadAsync(Guid Id, Guid createdBy);
        Task<ResponseViewModel> ExportAgencyLeadDataAsync(GridRequestFilterModel request);
        Task<ResponseViewModel> GetAgencyLeadByIdAsync(Guid id);
        Task<ResponseViewModel> GetAllAgenciesLeadListAsync(GridRequestFilterModel requestModel);
        Task<ResponseViewModel> UpdateAgencyLeadStatusAsync(UpdateAgencyLeadStatusModel model, Guid updatedBy);
    }
}
