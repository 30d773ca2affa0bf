/*
 * Handles agency-side caregiver work by forwarding each call to the injected caregiver repository:
 * listing, approval and agency status updates, removal, detail lookups, availability, association,
 * invitations, email search, export and paired clients. Most calls pass the acting agency's Guid
 * as the last argument to identify the agency. GetCaregiverByUniqueIdAsync,
 * SearchCaregiversByEmailAsync and ExportCaregiverDataAsync take no such argument. Every method
 * awaits the repository and returns its ResponseViewModel unchanged.
 */
using Quadanix.Interface.Repository.AgencyViewCaregiverRepository;
using Quadanix.Interface.Services.AgencyViewCaregiverService;
using Quadanix.Library.ViewModels.AgencyViewCaregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using System;
using System.Threading.Tasks;

namespace Quadanix.Service.AgencyViewCaregiverService
{
    public class AgencyViewCaregiverService : IAgencyViewCaregiverService
    {
        private readonly IAgencyViewCaregiverRepository _repository;

        public AgencyViewCaregiverService(IAgencyViewCaregiverRepository repository)
        {
            _repository = repository;
        }

        // Caregiver List API
        public async Task<ResponseViewModel> GetAllCaregiverAsync(GridRequestFilterModel request, Guid AgencyId)
        {
            // The service method GetAllCaregiverAsync calls the repository's
            // GetAllCaregiversAsync; the two names differ by one letter.
            return await _repository.GetAllCaregiversAsync(request, AgencyId);
        }

        // Caregiver Approval Status Update API
        public async Task<ResponseViewModel> UpdateCaregiverApprovalStatusAsync(UpdateCaregiverApprovalStatusModel model, Guid UpdatedBy, Guid AgencyId)
        {
            // The three inputs are, in order, the status model, the acting user's Guid and the
            // agency's Guid. Both ids are Guids, so the compiler does not catch them being
            // swapped.
            return await _repository.UpdateCaregiverApprovalStatusAsync(model, UpdatedBy, AgencyId);
        }

        // Caregiver Agency Status Update API
        public async Task<ResponseViewModel> UpdateCaregiverAgencyStatusAsync(UpdateCaregiverAgencyStatusModel model, Guid UpdatedBy, Guid AgencyId)
        {
            return await _repository.UpdateCaregiverAgencyStatusAsync(model, UpdatedBy, AgencyId);
        }

        // Caregiver Delete API
        public async Task<ResponseViewModel> DeleteCaregiverAgencyAsync(Guid id, Guid DeletedBy, Guid AgencyId)
        {
            return await _repository.DeleteCaregiverAgencyAsync(id, DeletedBy, AgencyId);
        }

        // Caregiver Get Detail By Id API
        public async Task<ResponseViewModel> GetCaregiverByIdAsync(Guid caregiverId, Guid AgencyId)
        {
            return await _repository.GetCaregiverByIdAsync(caregiverId, AgencyId);
        }

        // Caregiver Detail Page By Unique Id API
        public async Task<ResponseViewModel> GetCaregiverByUniqueIdAsync(string uniqueId)
        {
            // Looks up by a string uniqueId with no agency id, so at this layer the lookup is not
            // tied to the calling agency.
            return await _repository.GetCaregiverByUniqueIdAsync(uniqueId);
        }

        // Caregiver Availability API
        public async Task<ResponseViewModel> GetCaregiverAvailabilityAsync(Guid caregiverId, Guid AgencyId)
        {
            return await _repository.GetCaregiverAvailabilityAsync(caregiverId, AgencyId);
        }

        // Associate Caregiver With Agency API
        public async Task<ResponseViewModel> AssociateCaregiverWithAgencyAsync(Guid caregiverId, Guid CreatedBy, Guid AgencyId)
        {
            return await _repository.AssociateCaregiverWithAgencyAsync(caregiverId, CreatedBy, AgencyId);
        }

        // Send Caregiver Invitation API
        public async Task<ResponseViewModel> SendCaregiverInvitationAsync(string caregiverEmail, Guid CreatedBy, Guid AgencyId)
        {
            // The caregiver is identified by an email string rather than an id, and no format
            // check happens here.
            return await _repository.SendCaregiverInvitationAsync(caregiverEmail, CreatedBy, AgencyId);
        }

        // Search Caregivers By Email API
        public async Task<ResponseViewModel> SearchCaregiversByEmailAsync(string email)
        {
            // Takes only the email, with no agency or user id, so the search is not scoped to the
            // caller at this layer.
            return await _repository.SearchCaregiversByEmailAsync(email);
        }

        // Caregiver Export Data API
        public async Task<ResponseViewModel> ExportCaregiverDataAsync(GridRequestFilterWithIdModel request)
        {
            // Unlike the list call, export has no separate AgencyId parameter; any id it uses
            // travels inside GridRequestFilterWithIdModel.
            return await _repository.ExportCaregiverDataAsync(request);
        }

        // Paired Client List
        public async Task<ResponseViewModel> GetPairedClientList(Guid caregiverId, Guid CreatedBy, Guid AgencyId)
        {
            // Takes the caregiver, the acting user and the agency as three Guids, forwarded in the
            // same order.
            return await _repository.GetPairedClientList(caregiverId, CreatedBy, AgencyId);
        }
    }
}
