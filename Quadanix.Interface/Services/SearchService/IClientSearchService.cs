/*
 * Declares client search for a caregiver, matching IClientSearchRepository's two signatures for
 * criteria lookup and filtered search.
 */
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Interface.Services.SearchService
{
    public interface IClientSearchService
    {
        Task<ResponseViewModel> GetCaregiverSearchCriteriaAsync(Guid caregiverId);
        Task<ResponseViewModel> SearchClientsAsync(ClientSearchFilterModel request, Guid caregiverId);
    }
}
