/*
 * Forwards two independent calls to IClientSearchRepository and returns each response unchanged.
 * One reads a caregiver's stored search criteria; the other searches clients with a filter on that
 * caregiver's behalf.
 */
using Quadanix.Interface.Repository.SearchRepository;
using Quadanix.Interface.Services.SearchService;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Service.SearchService
{
    /// <summary>
    /// Forwards a caregiver's search for clients.
    /// </summary>
    public class ClientSearchService : IClientSearchService
    {
        private readonly IClientSearchRepository _clientSearchRepository;

        public ClientSearchService(IClientSearchRepository clientSearchRepository)
        {
            _clientSearchRepository = clientSearchRepository;
        }

        public Task<ResponseViewModel> GetCaregiverSearchCriteriaAsync(Guid caregiverId) => _clientSearchRepository.GetCaregiverSearchCriteriaAsync(caregiverId);

        /// <summary>
        /// The caregiver id is passed beside the filter, not inside it.
        /// </summary>
        public Task<ResponseViewModel> SearchClientsAsync(ClientSearchFilterModel request, Guid caregiverId) => _clientSearchRepository.SearchClientsAsync(request, caregiverId);
    }
}
