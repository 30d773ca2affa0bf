/*
 * Handles admin-side caregiver work by handing each request to the injected caregiver repository
 * unchanged: lookup by id, list, status update and export. The repository decides the filtering
 * and the shape of the ResponseViewModel from the GridRequestFilterModel it is given. The service
 * adds no validation of its own.
 */
using Quadanix.Interface.Repository.AdminManageCaregiverRepository;
using Quadanix.Interface.Services.AdminManageCaregiverService;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Common.MasterStatusModel;
using System;
using System.Threading.Tasks;

namespace Quadanix.Service.AdminManageCaregiverService
{
    public class AdminManageCaregiverService : IAdminManageCaregiverService
    {
        private readonly IAdminManageCaregiverRepository _adminManageCaregiverRepository;

        public AdminManageCaregiverService(IAdminManageCaregiverRepository adminManageCaregiverRepository)
        {
            _adminManageCaregiverRepository = adminManageCaregiverRepository;
        }

        // Get Caregiver Details By Id API
        public async Task<ResponseViewModel> GetAdminCaregiverByIdAsync(Guid id)
        {
            return await _adminManageCaregiverRepository.GetAdminCaregiverByIdAsync(id);
        }

        // Get All Caregivers API
        public async Task<ResponseViewModel> GetAllCaregiverListAsync(GridRequestFilterModel request)
        {
            return await _adminManageCaregiverRepository.GetAllCaregiverListAsync(request);
        }

        // Update Caregiver Status API
        public async Task<ResponseViewModel> UpdateAdminCaregiverStatusAsync(UpdateStatusModel model, Guid UpdatedBy)
        {
            // The acting user's id travels as a separate argument rather than inside
            // UpdateStatusModel, and it is forwarded in the same order.
            return await _adminManageCaregiverRepository.UpdateAdminCaregiverStatusAsync(model, UpdatedBy);
        }

        // Export Caregiver Data API
        public async Task<ResponseViewModel> ExportCaregiverDataAsync(GridRequestFilterModel request)
        {
            // Uses the same GridRequestFilterModel as the list call, so an export can reuse the
            // grid's current filter.
            return await _adminManageCaregiverRepository.ExportCaregiverDataAsync(request);
        }
    }
}
