/*
 * Declares an agency's dealings with caregivers: finding them by email or unique id, inviting and
 * associating them, reading profile, availability and paired clients, updating agency and approval
 * status, and listing, exporting and removing them.
 */
using Quadanix.Library.ViewModels.AgencyViewCaregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Interface.Services.AgencyViewCaregiverService
{
    public interface IAgencyViewCaregiverService
    {
        /// <summary>
        /// Nine members take the agency Guid directly. ExportCaregiverDataAsync,
        /// GetCaregiverByUniqueIdAsync and SearchCaregiversByEmailAsync do not, so those calls are
        /// not scoped by that argument.
        /// </summary>
        Task<ResponseViewModel> AssociateCaregiverWithAgencyAsync(Guid caregiverId, Guid CreatedBy, Guid AgencyId);
        Task<ResponseViewModel> DeleteCaregiverAgencyAsync(Guid id, Guid DeletedBy, Guid AgencyId);
        Task<ResponseViewModel> ExportCaregiverDataAsync(GridRequestFilterWithIdModel request);
        Task<ResponseViewModel> GetAllCaregiverAsync(GridRequestFilterModel request, Guid AgencyId);
        Task<ResponseViewModel> GetCaregiverAvailabilityAsync(Guid caregiverId, Guid AgencyId);
        Task<ResponseViewModel> GetCaregiverByIdAsync(Guid caregiverId, Guid AgencyId);
        Task<ResponseViewModel> GetCaregiverByUniqueIdAsync(string uniqueId);
        Task<ResponseViewModel> GetPairedClientList(Guid caregiverId, Guid CreatedBy, Guid AgencyId);
        Task<ResponseViewModel> SearchCaregiversByEmailAsync(string email);
        Task<ResponseViewModel> SendCaregiverInvitationAsync(string caregiverEmail, Guid CreatedBy, Guid AgencyId);
        Task<ResponseViewModel> UpdateCaregiverAgencyStatusAsync(UpdateCaregiverAgencyStatusModel model, Guid UpdatedBy, Guid AgencyId);
        Task<ResponseViewModel> UpdateCaregiverApprovalStatusAsync(UpdateCaregiverApprovalStatusModel model, Guid UpdatedBy, Guid AgencyId);
    }
}
