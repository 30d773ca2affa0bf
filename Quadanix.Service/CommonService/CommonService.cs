/*
 * Forwards each shared lookup, invitation check and import-template request to ICommonRepository.
 * It returns that repository's response as is, with no handling of its own.
 */
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Services.CommonService;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Service.CommonService
{
    /// <summary>
    /// Forwards the shared dropdown, invitation and import-template requests.
    /// </summary>
    public class CommonService : ICommonService
    {
        private readonly ICommonRepository _commonRepository;

        public CommonService(ICommonRepository commonRepository)
        {
            _commonRepository = commonRepository;
        }

        public Task<ResponseViewModel> CheckInvitationAccepted(UserInvitationcheckModel model) => _commonRepository.CheckInvitationAccepted(model);

        public Task<ResponseViewModel> GetAdminRoleListForDropdown() => _commonRepository.GetAdminRoleListForDropdown();

        /// <summary>
        /// The agency id selects whose roles are listed; the admin role list takes no id.
        /// </summary>
        public Task<ResponseViewModel> GetAgencyRoleListForDropdown(Guid AgencyId) => _commonRepository.GetAgencyRoleListForDropdown(AgencyId);

        public Task<ResponseViewModel> GetCountryListForDropdown() => _commonRepository.GetCountryListForDropdown();

        /// <summary>
        /// countryid is passed on unchanged, and the repository decides which states match it.
        /// </summary>
        public Task<ResponseViewModel> GetStateListForDropdown(int countryid) => _commonRepository.GetStateListForDropdown(countryid);

        public Task<ResponseViewModel> SampleFileforImportDataAsync(RequestIdentityModel request, Guid userId) => _commonRepository.SampleFileforImportDataAsync(request, userId);
    }
}
