/*
 * Declares six shared operations: role, country and state dropdown lists, the invitation check and
 * the import sample file. Each has the same signature as its ICommonRepository counterpart.
 */
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Interface.Services.CommonService
{
    public interface ICommonService
    {
        Task<ResponseViewModel> CheckInvitationAccepted(UserInvitationcheckModel model);
        Task<ResponseViewModel> GetAdminRoleListForDropdown();
        Task<ResponseViewModel> GetAgencyRoleListForDropdown(Guid AgencyId);
        Task<ResponseViewModel> GetCountryListForDropdown();
        Task<ResponseViewModel> GetStateListForDropdown(int countryid);
        Task<ResponseViewModel> SampleFileforImportDataAsync(RequestIdentityModel request, Guid userId);
    }
}
