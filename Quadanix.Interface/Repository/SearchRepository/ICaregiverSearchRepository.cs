/*
 * Declares caregiver search for a client. One call returns the client's search criteria by Guid;
 * the other runs a CaregiverSearchFilterModel search.
 */
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Client;

namespace Quadanix.Interface.Repository.SearchRepository
{
    public interface ICaregiverSearchRepository
    {
        Task<ResponseViewModel> GetClientSearchCriteriaAsync(Guid clientId);
        Task<ResponseViewModel> SearchCaregiversAsync(CaregiverSearchFilterModel request, Guid clientId);
    }
}
