/*
 * Handles admin-side agency management by forwarding each call to the injected agency repository:
 * list, lookup, add, update, delete, status change, associated client and caregiver lists, and
 * export. Every method except ExportAgencyDataAsync is an explicit IAgencyService implementation.
 * Those methods can only be reached through an IAgencyService reference, not through an
 * AgencyService variable, and they return the repository task without awaiting.
 */
using Quadanix.Interface.Repository.AgencyRepository;
using Quadanix.Interface.Services.AgencyServices;
using Quadanix.Library.ViewModels.Agency;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Common.MasterStatusModel;
using System;
using System.Threading.Tasks;
namespace Quadanix.Service.AgencyService
{
    public class AgencyService : IAgencyService
    {
        private readonly IAgencyRepository _agencyRepository;
        public AgencyService(IAgencyRepository agencyRepository)
        {
            _agencyRepository = agencyRepository;
        }
        #region AGENCY
        //List
        Task<ResponseViewModel> IAgencyService.GetAllAgencyAsync(GridRequestFilterModel request)
        {
            return _agencyRepository.GetAllAgencyAsync(request);
        }

        //View
        Task<ResponseViewModel> IAgencyService.GetAdminAgencyByIdAsync(Guid id)
        {
            return _agencyRepository.GetAdminAgencyByIdAsync(id);
        }

        //Add
        Task<ResponseViewModel> IAgencyService.AddAdminAgencyAsync(AddAdminAgencyModel model)
        {
            return _agencyRepository.AddAdminAgencyAsync(model);
        }

        //Update
        Task<ResponseViewModel> IAgencyService.UpdateAdminAgencyAsync(UpdateAdminAgencyModel model)
        {
            return _agencyRepository.UpdateAdminAgencyAsync(model);
        }

        //Delete
        Task<ResponseViewModel> IAgencyService.DeleteAdminAgencyAsync(Guid Id, Guid UpdatedBy)
        {
            return _agencyRepository.DeleteAdminAgencyAsync(Id, UpdatedBy);
        }

        //Update Status
        Task<ResponseViewModel> IAgencyService.UpdateAdminAgencyStatusAsync(UpdateStatusModel model, Guid UpdatedBy)
        {
            return _agencyRepository.UpdateAdminAgencyStatusAsync(model, UpdatedBy);
        }

        //Client List
        Task<ResponseViewModel> IAgencyService.GetAssociatedClientList(Guid id)
        {
            return _agencyRepository.GetAssociatedClientList(id);
        }

        //Caregiver List
        Task<ResponseViewModel> IAgencyService.GetAssociatedCaregiverList(Guid id)
        {
            return _agencyRepository.GetAssociatedCaregiverList(id);
        }

        // Export Agency Data API
        public async Task<ResponseViewModel> ExportAgencyDataAsync(GridRequestFilterModel request)
        {
            return await _agencyRepository.ExportAgencyDataAsync(request);
        }
        #endregion
    }
}
