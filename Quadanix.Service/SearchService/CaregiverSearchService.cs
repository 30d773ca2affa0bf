/*
 * Forwards two independent calls to ICaregiverSearchRepository and returns each response
 * unchanged. One reads a client's stored search criteria; the other searches caregivers with a
 * filter on that client's behalf.
 */
using Quadanix.Interface.Repository.SearchRepository;
using Quadanix.Interface.Services.SearchService;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Service.SearchService
{
    /// <summary>
    /// Forwards a client's search for caregivers.
    /// </summary>
    public class CaregiverSearchService : ICaregiverSearchService
    {
        private readonly ICaregiverSearchRepository _caregiverSearchRepository;

        public CaregiverSearchService(ICaregiverSearchRepository caregiverSearchRepository)
        {
            _caregiverSearchRepository = caregiverSearchRepository;
        }

        public Task<ResponseViewModel> GetClientSearchCriteriaAsync(Guid clientId) => _caregiverSearchRepository.GetClientSearchCriteriaAsync(clientId);

        /// <summary>
        /// The client id is passed beside the filter, not inside it.
        /// </summary>
        public Task<ResponseViewModel> SearchCaregiversAsync(CaregiverSearchFilterModel request, Guid clientId) => _caregiverSearchRepository.SearchCaregiversAsync(request, clientId);
    }
}
