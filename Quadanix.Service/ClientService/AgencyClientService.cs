/*
 * Passes each agency-client request straight to IAgencyClientRepository and returns its
 * ResponseViewModel unchanged. It adds no checks, mapping or error handling of its own. The user
 * and agency ids the caller supplies reach the repository as given, so any rule about which agency
 * may act on which client is enforced there.
 */
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Services.ClientService;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Service.ClientService
{
    /// <summary>
    /// Forwards an agency's management of its clients, and the invited client's password setup.
    /// </summary>
    public class AgencyClientService : IAgencyClientService
    {
        /// <summary>
        /// The only dependency; every method below is a single call on it.
        /// </summary>
        private readonly IAgencyClientRepository _agencyClientRepository;

        public AgencyClientService(IAgencyClientRepository agencyClientRepository)
        {
            _agencyClientRepository = agencyClientRepository;
        }

        /// <summary>
        /// The grid request carries its own id, while the status and import calls take the agency
        /// id as a separate argument.
        /// </summary>
        public Task<ResponseViewModel> GetAllAgencyClientListAsync(GridRequestFilterWithIdModel request) => _agencyClientRepository.GetAllAgencyClientListAsync(request);

        /// <summary>
        /// userId comes before agencyId and both are Guid, so the compiler cannot catch a swapped
        /// order; it must match the repository's signature.
        /// </summary>
        public Task<ResponseViewModel> UpdateAgencyClientStatusAsync(UpdateClientAssociatedStatuswithReasonModel model, Guid userId, Guid agencyId) => _agencyClientRepository.UpdateAgencyClientStatusAsync(model, userId, agencyId);

        public Task<ResponseViewModel> AddClient(AddAgencyClientModel model) => _agencyClientRepository.AddClient(model);

        public Task<ResponseViewModel> GetClientDetailsByIdAsync(Guid clientId) => _agencyClientRepository.GetClientDetailsByIdAsync(clientId);

        public Task<ResponseViewModel> GetClientUniqueIdList(string uniqueId) => _agencyClientRepository.GetClientUniqueIdList(uniqueId);

        public Task<ResponseViewModel> AddClientAssociationWithAgency(AddClientAssociateWithAgencyModel model) => _agencyClientRepository.AddClientAssociationWithAgency(model);

        public Task<ResponseViewModel> SendClientInvitationAsync(SendClientInvitationModel model) => _agencyClientRepository.SendClientInvitationAsync(model);

        public Task<ResponseViewModel> UpdateClientProfile(UpdateAgencyClientModel model, Guid userId) => _agencyClientRepository.UpdateClientProfile(model, userId);

        public Task<ResponseViewModel> ExportAgencyClientDataAsync(GridRequestFilterWithIdModel request) => _agencyClientRepository.ExportAgencyClientDataAsync(request);

        /// <summary>
        /// Uses the same userId-then-agencyId order as UpdateAgencyClientStatusAsync.
        /// </summary>
        public Task<ResponseViewModel> ImportClientDataAsync(CommonImportRequestModel request, Guid userId, Guid agencyId) => _agencyClientRepository.ImportClientDataAsync(request, userId, agencyId);

        public Task<ResponseViewModel> SetInviteClientUserPasswordAsync(SetInviteUserPasswordRequestModel request) => _agencyClientRepository.SetInviteClientUserPasswordAsync(request);

        /// <summary>
        /// Only the id is passed on; what that id refers to is decided by the repository.
        /// </summary>
        public Task<ResponseViewModel> ResendInvitationMail(Guid id) => _agencyClientRepository.ResendInvitationMail(id);
    }
}
