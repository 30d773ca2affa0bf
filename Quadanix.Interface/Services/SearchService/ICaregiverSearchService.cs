/*
 * Declares caregiver search for a client, matching ICaregiverSearchRepository's two signatures for
 * criteria lookup and filtered search.
 */
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Interface.Services.SearchService
{
    public interface ICaregiverSearchService
    {
        Task<ResponseViewModel> GetClientSearchCriteriaAsync(Guid clientId);
        Task<ResponseViewModel> SearchCaregiversAsync(CaregiverSearchFilterModel request, Guid clientId);
    }
}
