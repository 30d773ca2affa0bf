/*
 * Exposes caregiver account, agency, document, client-pairing, meeting and independent-caregiver
 * operations as an ICaregiverService by forwarding every call to exactly one ICaregiverRepository
 * method. Each method passes its arguments in the order received, adds no validation, mapping or
 * defaults, and returns the repository's ResponseViewModel as is, so all result content is decided
 * by the repository. The only state is the repository injected through the constructor, which
 * every call shares. No order of calls is enforced among the methods at this layer. Exceptions
 * from the repository reach the caller, whether or not a method wraps the call in a try/catch that
 * rethrows.
 */
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Interface.Services.CaregiverService;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quadanix.Library.ViewModels.Stripe;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.AdminUser;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Meetings;

namespace Quadanix.Service.CaregiverService
{
    /// <summary>User Registration and User Authentication Service</summary>
    public class CaregiverService : ICaregiverService
    {
        /// <summary>
        /// Set once in the constructor and read by every method. It is the class's only
        /// collaborator, so the injected implementation fully determines what each call does.
        /// </summary>
        private readonly ICaregiverRepository _caregiverRepository;
        /// <summary> Constructor of User service</summary>
        public CaregiverService(ICaregiverRepository caregiverRepository)
        {
            // Stored without a null check, so a null repository does not fail here; it fails with
            // a NullReferenceException on the first method call.
            _caregiverRepository = caregiverRepository;
        }

        /// <summary> Service method of Login API</summary>
        /// <param name="request">Login model containing user email and password</param>
        public async Task<ResponseViewModel> Login(CaregiverLoginRequest request)
        {
            try
            {
                // The request, with its email and password, is passed on untouched; no trimming,
                // hashing or credential check happens in this method.
                return await _caregiverRepository.Login(request);
            }
            catch (Exception)
            {
                // A bare throw rethrows the same exception with its original stack trace, so the
                // caller sees the repository failure exactly as if no try block existed.
                throw;
            }
        }

        /// <summary>Service method to register user</summary>
        public async Task<ResponseViewModel> Registration(CaregiverRegistrationRequest request)
        {
            try
            {
                // No duplicate-email or required-field check is made at this layer; the
                // registration request goes straight to the repository.
                return await _caregiverRepository.Registration(request);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary> Service method of ActivateUser API</summary>
        /// <param name="activationModel"> ActivateUserModel containing user verification code and activation status </param>
        public async Task<ResponseViewModel> ActivateUser(ActivationModel activationModel)
        {
            try
            {
                // The activation model reaches the repository unchanged; how an invalid code is
                // reported depends entirely on the repository's response or exception.
                return await _caregiverRepository.ActivateUser(activationModel);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method of SendPasswordResetCode API</summary>
        /// <param name="resendVerificationCodeModel">ResendVerificationCode containing email address</param>
        public async Task<ResponseViewModel> SendPasswordResetCode(ResendVerificationCode resendVerificationCodeModel)
        {
            try
            {
                // SendActivationCode accepts the same ResendVerificationCode model, so which kind
                // of code is sent is decided only by which repository method is called.
                return await _caregiverRepository.SendPasswordResetCode(resendVerificationCodeModel);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary> Service method of SendActivationCode API</summary>
        /// <param name="resendVerificationCodeModel">ResendVerificationCode containing email address</param>
        public async Task<ResponseViewModel> SendActivationCode(ResendVerificationCode resendVerificationCodeModel)
        {
            try
            {
                return await _caregiverRepository.SendActivationCode(resendVerificationCodeModel);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method of ResetPassword API</summary>
        /// <param name="resetPasswordModel"> model containing the code and password to reset</param>
        public async Task<ResponseViewModel> ResetPassword(CaregiverResetPasswordModel resetPasswordModel)
        {
            try
            {
                // Nothing here ties this call to an earlier SendPasswordResetCode; the supplied
                // code is not inspected before forwarding.
                return await _caregiverRepository.ResetPassword(resetPasswordModel);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>Service method to get user Details api call</summary>
        /// <param name="userId"> Id of user to get details</param>
        public async Task<ResponseViewModel> UserProfileById(Guid userId)
        {
            try
            {
                // An unknown userId is not detected here; whatever the repository returns for it
                // is passed back unchanged.
                return await _caregiverRepository.UserProfileById(userId);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary> Update user profile service method</summary>
        /// <param name="model"> User profile model with new details</param>
        public async Task<ResponseViewModel> UpdateUserProfile(CaregiverProfileUpdateViewModel model, Guid userId)
        {
            try
            {
                // Argument order is model then userId, while ChangeUserPassword takes userId
                // first; because a Guid and a model differ in type, a swapped call fails to
                // compile rather than misbehaving.
                return await _caregiverRepository.UpdateUserProfile(model, userId);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only an image name string travels through this method, not image data, so storing the
        /// file itself is not part of this call. It forwards to the repository member named
        /// UpdateProfileImageAsync.
        /// </summary>
        public async Task<ResponseViewModel> UpdateCaregiverProfileImageAsync(Guid userId, string imageName)
        {
            try
            {
                return await _caregiverRepository.UpdateProfileImageAsync(userId, imageName);
            }
            catch 
            {
                throw;
            }
        }

        /// <summary> Service method to change user password</summary>
        /// <param name="model">change password model with old password and new password field</param>
        /// <param name="userId">User Id</param>
        public async Task<ResponseViewModel> ChangeUserPassword(Guid userId, CaregiverChangePassRequestModel model)
        {
            try
            {
                return await _caregiverRepository.ChangeUserPassword(userId, model);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary> Service method to get All Agency Name List</summary>
        public async Task<ResponseViewModel> GetAllAgencyAsync(string text)
        {
            try
            {
                // The search text is forwarded to GetAllAgencyList as given; a null or empty text
                // is not replaced with a default here.
                return await _caregiverRepository.GetAllAgencyList(text);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary> Service method to register caregiver Agency</summary>
        /// <param name="request">Caregiver Agency registration request</param>
        /// <param name="userId">Caregiver/User Id</param>
        public async Task<ResponseViewModel> CareAgencyRegistration(CaregiverAgencyRegistrationRequest request, Guid userId)
        {
            try
            {
                // The registration is forwarded together with the caregiver's userId; no check
                // that this caregiver exists or is active is made first.
                return await _caregiverRepository.CareAgencyRegistration(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method to get all uploaded documents</summary>
        /// <param name="userId">Caregiver/User Id</param>
        public async Task<ResponseViewModel> GetAllDocumentsAsync(Guid userId)
        {
            try
            {
                // Forwards to the repository member named CaregiverAllDocuments, scoped only by
                // the userId the caller supplies.
                return await _caregiverRepository.CaregiverAllDocuments(userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method to upload caregiver document</summary>
        /// <param name="request">Caregiver Document</param>
        /// <param name="userId">Caregiver/User Id</param>
        public async Task<ResponseViewModel> UploadDocumentsAsync(CaregiverDocumentUploadRequest request, Guid userId)
        {
            try
            {
                return await _caregiverRepository.UploadDocumentsAsync(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method to delete document</summary>
        /// <param name="request">doc id</param>
        /// <param name="userId">Caregiver/User Id</param>
        public async Task<ResponseViewModel> DeleteDocumentsAsync(RequestIdModel request, Guid userId)
        {
            try
            {
                // The document id inside the request and the userId are passed side by side; this
                // layer does not compare them, so ownership is not checked here.
                return await _caregiverRepository.DeleteDocumentsAsync(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ResponseViewModel> UpdateCaregiverAvailabilityAsync(CaregiverAvailabilityUpdateRequest request, Guid userId)
        {
            try
            {
                // The availability request is forwarded whole; no merge with previously stored
                // availability happens at this layer.
                return await _caregiverRepository.UpdateCaregiverAvailabilityAsync(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>Method to Agency Status Check by User ID</summary>
        /// <param name="userId">User ID</param>
        public async Task<ResponseViewModel> CheckStatusForAgency(Guid userId)
        {
            try
            {
                // The agency status is read through the repository on every call; nothing is
                // cached in this service.
                return await _caregiverRepository.CheckStatusForAgency(userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>Method to Submit Agency Connection</summary>
        /// <param name="agencyId">Agency ID</param>
        /// <param name="userId">User ID</param>
        public async Task<ResponseViewModel> SubmitAgencyConnection(Guid agencyId, Guid userId)
        {
            try
            {
                // Both ids are Guids, so a swapped order would still compile and silently pass the
                // wrong values; keep agencyId first.
                return await _caregiverRepository.SubmitAgencyConnection(agencyId, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method to Create Meeting Directly</summary>
        /// <param name="request">Meeting Data Request</param>
        /// <param name="userId">Caregiver User Id</param>
        public async Task<ResponseViewModel> CreateMeetingDirectly(CreateClientMeetingRequest request, Guid userId)
        {
            try
            {
                // No time-range or overlap check is done here; the client meeting request goes
                // straight to the repository with the caregiver's userId.
                return await _caregiverRepository.CreateMeetingDirectly(request, userId);
            }
            catch (Exception)
            {
                throw;

            }
        }
        public async Task<ResponseViewModel> CaregiverViewClientProfile(Guid clientId, Guid userId)
        {
            try
            {
                // Forwards to the repository member ViewClientProfile with clientId first and the
                // viewing caregiver's userId second; both are Guids, so order matters and is not
                // type-checked.
                return await _caregiverRepository.ViewClientProfile(clientId, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ResponseViewModel> SetFavoriteClient(ClientFavoriteRequest request, Guid userId)
        {
            try
            {
                return await _caregiverRepository.SetFavoriteClient(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the repository's task itself instead of awaiting it, so no async state machine
        /// is built here and a fault stored in that task surfaces where the caller awaits it.
        /// </summary>
        public Task<ResponseViewModel> GetAllAgencyListing(CommonSearchRequestModel request, Guid userId)
        {
            return _caregiverRepository.GetAllAgencyListing(request, userId);
        }

        /// <summary>
        /// Same direct task pass-through; the search model and userId reach the repository
        /// untouched.
        /// </summary>
        public Task<ResponseViewModel> GetPairCaregiverWithClient(CommonSearchRequestModel request, Guid userId)
        {
            return _caregiverRepository.GetPairCaregiverWithClient(request, userId);
        }

        /// <summary>
        /// Same direct task pass-through; the pairing request is not validated at this layer.
        /// </summary>
        public Task<ResponseViewModel> PairCaregiverWithClientAsync(CaregiverClientPairingRequestModel request, Guid userId)
        {
            return _caregiverRepository.PairCaregiverWithClientAsync(request, userId);
        }

        /// <summary>
        /// From here on methods have no try/catch; repository exceptions propagate to the caller
        /// through the await.
        /// </summary>
        public async Task<ResponseViewModel> GetMeetingById(Guid meetingId, Guid caregiverId)
        {
            // Whether this caregiver may see the meeting is not decided here; both ids are just
            // forwarded.
            return await _caregiverRepository.GetMeetingById(meetingId, caregiverId);
        }

        public async Task<ResponseViewModel> GetRequestMeetingsListAsync(UserMeetingRequestedRequestModel request, Guid caregiverId)
        {
            return await _caregiverRepository.GetRequestMeetingsListAsync(request, caregiverId);
        }
        public async Task<ResponseViewModel> GetMeetingsListAsync(UserMeetingRequestModel request, Guid caregiverId, byte? meetingStatus)
        {
            // meetingStatus is nullable and forwarded as is; a null value is not mapped to any
            // default status at this layer.
            return await _caregiverRepository.GetMeetingsListAsync(request, caregiverId, meetingStatus);
        }
        public async Task<ResponseViewModel> CheckInOrOutMeeting(Guid meetingId, Guid caregiverId, bool isCheckIn)
        {
            // One method serves both check-in and check-out; the isCheckIn flag goes through
            // unchanged and this layer draws no distinction between the two.
            return await _caregiverRepository.CheckInOrOutMeeting(meetingId, caregiverId, isCheckIn);
        }
        public async Task<ResponseViewModel> CancelMeetingAsync(Guid meetingId, Guid caregiverId, string cancellationNote)
        {
            // cancellationNote is neither required nor trimmed here; a null or empty note reaches
            // the repository unchanged.
            return await _caregiverRepository.CancelMeetingAsync(meetingId, caregiverId, cancellationNote);
        }

        public async Task<ResponseViewModel> AddCaregiverMeetingNoteAsync(MeetingNoteRequestModel request, Guid caregiverId)
        {
            return await _caregiverRepository.AddCaregiverMeetingNoteAsync(request, caregiverId);
        }
        public async Task<ResponseViewModel> RescheduleMeetingAsync(RescheduleMeetingRequestModel request, Guid caregiverId)
        {
            // Accept, decline, cancel, reschedule and check-in are each a separate repository
            // call; this class enforces no order among them.
            return await _caregiverRepository.RescheduleMeetingAsync(request, caregiverId);
        }

        public async Task<ResponseViewModel> AcceptMeetingAsync(Guid meetingId, Guid caregiverId)
        {
            return await _caregiverRepository.AcceptMeetingAsync(meetingId, caregiverId);
        }

        public async Task<ResponseViewModel> DeclineMeetingAsync(Guid meetingId, Guid caregiverId, string declineNote)
        {
            // declineNote gets the same treatment as cancellationNote: no null or empty check
            // before forwarding.
            return await _caregiverRepository.DeclineMeetingAsync(meetingId, caregiverId, declineNote);
        }

        public async Task<ResponseViewModel> DeleteProfileById(Guid caregiverId)
        {
            // Only the caregiver id is taken; no confirmation step happens at this layer before
            // the delete is forwarded.
            return await _caregiverRepository.DeleteProfileById(caregiverId);
        }

        public async Task<ResponseViewModel> GetAssociatedAgenciesById(Guid caregiverId)
        {
            return await _caregiverRepository.GetAssociatedAgenciesById(caregiverId);
        }
        public async Task<ResponseViewModel> CaregiverOpenToWork(bool status, Guid caregiverId)
        {
            // Here the flag comes before the id, unlike most methods in this class where the Guid
            // is last.
            return await _caregiverRepository.CaregiverOpenToWork(status, caregiverId);
        }

        public async Task<ResponseViewModel> Logout(LogoutRequestModel logout, Guid caregiverId)
        {
            // No session or token state lives in this service, so nothing local needs clearing on
            // logout; the model and id are simply forwarded.
            return await _caregiverRepository.Logout(logout, caregiverId);
        }
        public async Task<ResponseViewModel> GetFavoriteClients(CommonSearchRequestModel request, Guid caregiverId)
        {
            return await _caregiverRepository.GetFavoriteClients(request, caregiverId);
        }

        public async Task<ResponseViewModel> GetCheckrApplicationStatus(Guid caregiverId)
        {
            // Every call goes to the repository; no status is cached here.
            return await _caregiverRepository.GetCheckrApplicationStatus(caregiverId);
        }
        public async Task<ResponseViewModel> GetIndepedentCaregiverActivationDetails(Guid caregiverId)
        {
            // The method name must stay identical to the interface member it implements, so
            // renaming it here alone would stop the class from compiling against
            // ICaregiverService.
            return await _caregiverRepository.GetIndepedentCaregiverActivationDetails(caregiverId);
        }
        public async Task<ResponseViewModel> GetIndependentCaregiverSettingData(Guid caregiverid)
        {
            // The parameter spellings caregiverid and caregiverID matter only to callers that use
            // named arguments.
            return await _caregiverRepository.GetIndependentCaregiverSettingData(caregiverid);
        }

        public async Task<ResponseViewModel> UpdateIndependentCaregiverStatus(IndependentCaregiverFlagModel model, Guid caregiverID)
        {
            // The flag model goes first and the id second, matching the repository call.
            return await _caregiverRepository.UpdateIndependentCaregiverStatus(model, caregiverID);
        }
    }
}
