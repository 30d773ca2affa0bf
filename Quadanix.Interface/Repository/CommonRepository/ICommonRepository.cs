/*
 * Declares shared helpers: role, country and state dropdown lists, invitation checks and emails,
 * import sample files, caregiver and client lookups, meeting expiry, unique code generation and a
 * zip-code coordinate update from Mapbox.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Interface.Repository.CommonRepository
{
    public interface ICommonRepository
    {
        Task<bool> CheckAndExpireMeetingAsync(Guid meetingId, Guid? updatedBy = null);
        Task<ResponseViewModel> CheckInvitationAccepted(UserInvitationcheckModel model);
        /// <summary>
        /// Takes the caller's QuadanixContext as an argument, so the caller decides which context
        /// instance the method works with; userType is a bare int.
        /// </summary>
        Task<string> GenerateUniqueCodeAsync(string firstName, string lastName, QuadanixContext _context, int userType);
        Task<ResponseViewModel> GetAdminRoleListForDropdown();
        Task<ResponseViewModel> GetAgencyRoleListForDropdown(Guid AgencyId);
        /// <summary>
        /// Both lookup keys are optional and default to null, and the nullable result means callers
        /// must handle a caregiver or client that is not found.
        /// </summary>
        Task<CaregiverBasicViewModel?> GetCaregiverAsync(Guid? caregiverId = null, string? email = null);
        Task<ClientBasicViewModel?> GetClientAsync(Guid? clientId = null, string? email = null);
        Task<ResponseViewModel> GetCountryListForDropdown();
        Task<ResponseViewModel> GetStateListForDropdown(int countryid);
        Task<ResponseViewModel> SampleFileforImportDataAsync(RequestIdentityModel request, Guid userId);
        /// <summary>
        /// The email senders report a bare bool rather than a ResponseViewModel.
        /// </summary>
        Task<bool> SendCaregiverAppInvitationEmail(UserEmailActionModel userObj);
        Task<bool> SendUserInvitationEmail(UserEmailActionModel userObj);
        Task<bool> SendUserSetPasswordLinkEmail(UserEmailActionModel userObj);
        Task<ResponseViewModel> UpdateZipCodeCoordinatesFromMapboxAsync();
    }
}
