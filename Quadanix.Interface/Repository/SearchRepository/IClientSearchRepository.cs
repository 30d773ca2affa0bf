/*
 * Declares client search for a caregiver. One call returns the caregiver's search criteria by
 * Guid; the other runs a ClientSearchFilterModel search.
 */
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Client;

namespace Quadanix.Interface.Repository.SearchRepository
{
    public interface IClientSearchRepository
    {
        Task<ResponseViewModel> GetCaregiverSearchCriteriaAsync(Guid caregiverId);
        Task<ResponseViewModel> SearchClientsAsync(ClientSearchFilterModel request, Guid caregiverId);
    }
}
