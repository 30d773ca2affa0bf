/*
 * Caregiver-side data contract for the account lifecycle: registration, activation, login, logout,
 * reset, password change, profile and deletion. It also covers documents and the profile image,
 * agency connections, background-check status, independent-caregiver settings, availability,
 * client pairing, favorites, and meetings through accept, decline, cancel, reschedule, notes and
 * check-in or check-out. Every method is asynchronous and returns a ResponseViewModel, and most
 * take a user or caregiver Guid.
 */
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Meetings;

namespace Quadanix.Interface.Repository.CaregiverRepository
{
    public interface ICaregiverRepository
    {
        Task<ResponseViewModel> AcceptMeetingAsync(Guid meetingId, Guid caregiverId);
        Task<ResponseViewModel> ActivateUser(ActivationModel activationModel);
        Task<ResponseViewModel> AddCaregiverMeetingNoteAsync(MeetingNoteRequestModel requestModel, Guid caregiverId);
        /// <summary>
        /// Cancel here, and decline below, each carry a free-text note beside the meeting and
        /// caregiver Guids.
        /// </summary>
        Task<ResponseViewModel> CancelMeetingAsync(Guid meetingId, Guid caregiverId, string cancellationNote);
        Task<ResponseViewModel> CareAgencyRegistration(CaregiverAgencyRegistrationRequest model, Guid userId);
        Task<ResponseViewModel> CaregiverAllDocuments(Guid userId);
        Task<ResponseViewModel> CaregiverOpenToWork(bool status, Guid caregiverId);
        Task<ResponseViewModel> ChangeUserPassword(Guid userId, CaregiverChangePassRequestModel model);
        /// <summary>
        /// isCheckIn picks the direction, so check-in and check-out share one entry point for each
        /// meeting and caregiver.
        /// </summary>
        Task<ResponseViewModel> CheckInOrOutMeeting(Guid meetingId, Guid caregiverId, bool isCheckIn);
        Task<ResponseViewModel> CheckStatusForAgency(Guid userId);
        Task<ResponseViewModel> CreateMeetingDirectly(CreateClientMeetingRequest request, Guid userId);
        Task<ResponseViewModel> DeclineMeetingAsync(Guid meetingId, Guid caregiverId , string declineNote);
        Task<ResponseViewModel> DeleteDocumentsAsync(RequestIdModel request, Guid userId);
        Task<ResponseViewModel> DeleteProfileById(Guid caregiverId);
        /// <summary>
        /// Takes only search text and no caregiver Guid, unlike GetAllAgencyListing, which takes a
        /// search model plus the caregiver's Guid.
        /// </summary>
        Task<ResponseViewModel> GetAllAgencyList(string searchText);
        Task<ResponseViewModel> GetAllAgencyListing(CommonSearchRequestModel request, Guid caregiverId);
        Task<ResponseViewModel> GetAssociatedAgenciesById(Guid caregiverId);
        Task<ResponseViewModel> GetCheckrApplicationStatus(Guid caregiverId);
        Task<ResponseViewModel> GetFavoriteClients(CommonSearchRequestModel request, Guid caregiverId);
        Task<ResponseViewModel> GetIndepedentCaregiverActivationDetails(Guid caregiverId);
        Task<ResponseViewModel> GetIndependentCaregiverSettingData(Guid caregiverid);
        Task<ResponseViewModel> GetMeetingById(Guid meetingId, Guid caregiverId);
        /// <summary>
        /// meetingStatus defaults to null when omitted, so callers may list meetings with or
        /// without a status value.
        /// </summary>
        Task<ResponseViewModel> GetMeetingsListAsync(UserMeetingRequestModel request, Guid userId, byte? meetingStatus = null);
        Task<ResponseViewModel> GetPairCaregiverWithClient(CommonSearchRequestModel request, Guid caregiverId);
        Task<ResponseViewModel> GetRequestMeetingsListAsync(UserMeetingRequestedRequestModel request, Guid caregiverId);
        Task<ResponseViewModel> Login(CaregiverLoginRequest request);
        Task<ResponseViewModel> Logout(LogoutRequestModel logout, Guid caregiverId);
        Task<ResponseViewModel> PairCaregiverWithClientAsync(CaregiverClientPairingRequestModel request,Guid caregiverId);
        Task<ResponseViewModel> Registration(CaregiverRegistrationRequest userRegistration);
        Task<ResponseViewModel> RescheduleMeetingAsync(RescheduleMeetingRequestModel request, Guid caregiverId);
        Task<ResponseViewModel> ResetPassword(CaregiverResetPasswordModel resetPasswordModel);
        /// <summary>
        /// The activation and password-reset senders share the ResendVerificationCode model, as
        /// does AdminSendPasswordResetCode in the admin user repository.
        /// </summary>
        Task<ResponseViewModel> SendActivationCode(ResendVerificationCode resendVerificationCodeModel);
        Task<ResponseViewModel> SendPasswordResetCode(ResendVerificationCode resendVerificationCodeModel);
        Task<ResponseViewModel> SetFavoriteClient(ClientFavoriteRequest request, Guid userId);
        Task<ResponseViewModel> SubmitAgencyConnection(Guid agencyId, Guid userId);
        Task<ResponseViewModel> UpdateCaregiverAvailabilityAsync(CaregiverAvailabilityUpdateRequest request, Guid userId);
        Task<ResponseViewModel> UpdateIndependentCaregiverStatus(IndependentCaregiverFlagModel model, Guid caregiverID);
        /// <summary>
        /// Takes only the image's name, not its content.
        /// </summary>
        Task<ResponseViewModel> UpdateProfileImageAsync(Guid userId, string imageName);
        Task<ResponseViewModel> UpdateUserProfile(CaregiverProfileUpdateViewModel model, Guid userId);
        Task<ResponseViewModel> UploadDocumentsAsync(CaregiverDocumentUploadRequest request, Guid userId);
        Task<ResponseViewModel> UserProfileById(Guid userId);
        Task<ResponseViewModel> ViewClientProfile(Guid clientId, Guid userId);
    }
}
