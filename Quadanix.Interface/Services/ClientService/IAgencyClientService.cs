/*
 * Declares the agency-facing client operations with the same twelve signatures as
 * IAgencyClientRepository: adding and associating clients, listing, exporting and importing them,
 * invitations, invited-password setup, and status and profile updates. Every member returns
 * Task<ResponseViewModel>.
 */
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Interface.Services.ClientService
{
    public interface IAgencyClientService
    {
        Task<ResponseViewModel> AddClient(AddAgencyClientModel model);
        Task<ResponseViewModel> AddClientAssociationWithAgency(AddClientAssociateWithAgencyModel model);
        Task<ResponseViewModel> ExportAgencyClientDataAsync(GridRequestFilterWithIdModel request);
        Task<ResponseViewModel> GetAllAgencyClientListAsync(GridRequestFilterWithIdModel request);
        Task<ResponseViewModel> GetClientDetailsByIdAsync(Guid clientId);
        Task<ResponseViewModel> GetClientUniqueIdList(string uniqueId);
        Task<ResponseViewModel> ImportClientDataAsync(CommonImportRequestModel request, Guid userId, Guid agencyId);
        Task<ResponseViewModel> ResendInvitationMail(Guid id);
        Task<ResponseViewModel> SendClientInvitationAsync(SendClientInvitationModel model);
        Task<ResponseViewModel> SetInviteClientUserPasswordAsync(SetInviteUserPasswordRequestModel request);
        /// <summary>
        /// Status updates take the acting user and the agency as separate Guids, as imports do,
        /// while profile updates take only the user Guid.
        /// </summary>
        Task<ResponseViewModel> UpdateAgencyClientStatusAsync(UpdateClientAssociatedStatuswithReasonModel model, Guid userId, Guid agencyId);
        Task<ResponseViewModel> UpdateClientProfile(UpdateAgencyClientModel model, Guid userId);
    }
}
