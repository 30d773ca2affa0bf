/*
 * Passes the admin side's agency lead requests straight to the injected lead repository: listing,
 * single lookup, status change, creation, deletion and export. No method adds checks, mapping or
 * error handling, so each ResponseViewModel and any exception come back from the repository
 * unchanged. Every method reads the one shared repository field, which the constructor sets.
 */
using Quadanix.Interface.Repository.AdminAgenciesLeadRepository;
using Quadanix.Interface.Services.AdminAgenciesLeadService;
using Quadanix.Library.ViewModels.Agency;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using System;
using System.Threading.Tasks;

namespace Quadanix.Service.AdminAgenciesLeadService
{
    public class AdminAgenciesLeadService : IAdminAgenciesLeadService
    {
        /// <summary>
        /// Set once in the constructor and read by every method; if it were null, the first call on
        /// it would throw a NullReferenceException.
        /// </summary>
        private readonly IAdminAgenciesLeadRepository _repository;

        public AdminAgenciesLeadService(IAdminAgenciesLeadRepository repository)
        {
            _repository = repository;
        }

        // Get All Agencies Lead List
        public async Task<ResponseViewModel> GetAllAgenciesLeadListAsync(GridRequestFilterModel requestModel)
        {
            return await _repository.GetAllAgenciesLeadListAsync(requestModel);
        }

        // View Agency Lead Detail By Id
        public async Task<ResponseViewModel> GetAgencyLeadByIdAsync(Guid id)
        {
            return await _repository.GetAgencyLeadByIdAsync(id);
        }

        // Update Agency Lead Status
        public async Task<ResponseViewModel> UpdateAgencyLeadStatusAsync(UpdateAgencyLeadStatusModel model, Guid updatedBy)
        {
            // This forwards to a repository method spelled UpdateAgenciesLeadStatusAsync, so
            // renaming either method does not rename the other.
            return await _repository.UpdateAgenciesLeadStatusAsync(model, updatedBy);
        }

        // Create Agency Lead By Admin
        public async Task<ResponseViewModel> CreateAgencyLeadAsync(CreateAgencyLeadModel model, Guid createdBy)
        {
            return await _repository.CreateAgencyLeadAsync(model, createdBy);
        }

        // Delete Agency Lead By Id
        public async Task<ResponseViewModel> DeleteAgencyLeadAsync (Guid Id, Guid createdBy)
        {
            return await _repository.DeleteAgencyLeadAsync(Id, createdBy);
        }

        // Export Agency Lead Data API
        public async Task<ResponseViewModel> ExportAgencyLeadDataAsync(GridRequestFilterModel request)
        {
            // Takes the same filter type as the list call, so an export can be built from the
            // filter the grid used.
            return await _repository.ExportAgencyLeadDataAsync(request);
        }
    }
}
