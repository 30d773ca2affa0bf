/*
 * Declares the client-facing operations for accounts, profiles, client parties, agency links,
 * caregiver favourites and pairing, and meetings. Its forty members track IClientRepository
 * closely, differing in a few names and in one optional parameter. Every member returns
 * Task<ResponseViewModel>.
 */
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Meetings;

namespace Quadanix.Interface.Services.ClientService
{
    public interface IClientService
    {
        Task<ResponseViewModel> AcceptMeetingAsync(Guid meetingId, Guid clientId);
        Task<ResponseViewModel> ActivateUser(ClientActivationModel activationModel);
        Task<ResponseViewModel> AddClientMeetingNoteAsync(MeetingNoteRequestModel request, Guid clientId);
        Task<ResponseViewModel> CancelMeetingAsync(Guid meetingId, Guid clientId, string cancellationNote);
        Task<ResponseViewModel> ChangeUserPassword(Guid userId, ClientChangePassRequestModel model);
        Task<ResponseViewModel> ClientAgencyRegistration(ClientAgencyRegistrationRequest request, Guid userId);
        /// <summary>
        /// Matches the parameters of the repository's ViewCaregvierProfile, caregiver Guid then
        /// user Guid, under a different name.
        /// </summary>
        Task<ResponseViewModel> ClientViewCaregiverProfile(Guid careGiverId, Guid userId);
        Task<ResponseViewModel> CreateMeetingDirectly(CreateMeetingRequest request, Guid userId);
        Task<ResponseViewModel> DeclineMeetingAsync(Guid meetingId, Guid clientId, string declineNote);
        Task<ResponseViewModel> DeleteClientParty(Guid id, Guid userId);
        Task<ResponseViewModel> DeleteProfileById(Guid clientId);
        Task<ResponseViewModel> GetAllAgencyListing(CommonSearchRequestModel request, Guid clientId);
        Task<ResponseViewModel> GetAssociatedAgenciesById(Guid clientId);
        /// <summary>
        /// Takes the same code and email strings as the repository's ClientAcceptInvitationByCode,
        /// under a different name.
        /// </summary>
        Task<ResponseViewModel> GetClientAgencyByCode(string code, string Email);
        Task<ResponseViewModel> GetClientPartyById(Guid id, Guid userId);
        Task<ResponseViewModel> GetClientPartyList(Guid userId);
        Task<ResponseViewModel> GetFavoriteCaregivers(CommonSearchRequestModel request, Guid clientId);
        Task<ResponseViewModel> GetIndependentClientSettingData(Guid clientId);
        Task<ResponseViewModel> GetMeetingById(Guid meetingId, Guid clientId);
        Task<ResponseViewModel> GetPairClientWithCaregiver(CommonSearchRequestModel request, Guid clientId);
        Task<ResponseViewModel> GetRequestMeetingsListAsync(UserMeetingRequestedRequestModel request, Guid clientId);
        /// <summary>
        /// meetingStatus has no default here, so callers through this interface must pass it, even
        /// when it is null; through IClientRepository the same argument may be omitted.
        /// </summary>
        Task<ResponseViewModel> GetUsersMeetingsListAsync(UserMeetingRequestModel model, Guid clientId, byte? meetingStatus);
        /// <summary>
        /// Login, Registration, ActivateUser and the code and reset methods take no user Guid, so
        /// any identity must come inside their models.
        /// </summary>
        Task<ResponseViewModel> Login(ClientLoginRequestModel request);
        Task<ResponseViewModel> Logout(LogoutRequestModel logout, Guid userId);
        Task<ResponseViewModel> LookingForCaregiverUpdateStatus(bool status, Guid clientId);
        Task<ResponseViewModel> PairClientWithCaregiverAsync(ClientCaregiverPairingRequestModel request, Guid clientId);
        Task<ResponseViewModel> RegisterClientParty(ClientPartyRegistrationRequest request, Guid userId);
        Task<ResponseViewModel> Registration(ClientRegistrationRequest request);
        Task<ResponseViewModel> RescheduleMeetingAsync(RescheduleMeetingRequestModel request, Guid clientId);
        Task<ResponseViewModel> ResetPassword(ClientResetPasswordModel resetPasswordModel);
        Task<ResponseViewModel> SendActivationCode(ClientResendVerificationCode resendVerificationCodeModel);
        Task<ResponseViewModel> SendPasswordResetCode(ClientResendVerificationCode resendVerificationCodeModel);
        Task<ResponseViewModel> SetFavoriteCaregiver(CaregiverFavoriteRequest request, Guid userId);
        Task<ResponseViewModel> SubmitClientasAssociatedAgency(SubmitAgencyByClientViewModel request, string Email);
        Task<ResponseViewModel> UpdateClientAvailabilityAsync(ClientAvailabilityUpdateRequest request, Guid userId);
        Task<ResponseViewModel> UpdateClientParty(UpdateClientPartyRequestModel request, Guid userId);
        /// <summary>
        /// Has the same shape as the repository's UpdateProfileImageAsync: a user Guid and an image
        /// name string.
        /// </summary>
        Task<ResponseViewModel> UpdateClientProfileImageAsync(Guid userId, string imageName);
        Task<ResponseViewModel> UpdateIndependentClientStatus(IndependentClientFlagModel model, Guid clientId);
        Task<ResponseViewModel> UpdateUserProfile(ClientProfileUpdateViewModel model, Guid userId);
        Task<ResponseViewModel> UserProfileById(Guid userId);
    }
}
