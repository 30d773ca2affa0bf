/*
 * Exposes client account, agency invitation and registration, client party, meeting,
 * caregiver-pairing and independent-client operations as an IClientService by forwarding every
 * call to exactly one IClientRepository method. Arguments go on in the order received with no
 * validation or mapping, and the repository's ResponseViewModel is returned as is. Most calls
 * identify the client by a Guid, but GetClientAgencyByCode and SubmitClientasAssociatedAgency use
 * an email string instead. The injected repository is the only state and is shared by every call,
 * and exceptions from it reach the caller with or without the rethrowing try/catch blocks.
 */
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Services.ClientService;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Meetings;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Quadanix.Service.ClientService
{
    /// <summary>User Registration and User Authentication Service</summary>
    public class ClientService : IClientService
    {
        /// <summary>
        /// The only collaborator, assigned once in the constructor; every method's behaviour comes
        /// from this implementation.
        /// </summary>
        private readonly IClientRepository _clientRepository;
        /// <summary> Constructor of User service</summary>
        public ClientService(IClientRepository clientRepository)
        {
            // No null check, so a null repository is only noticed as a NullReferenceException on
            // the first method call.
            _clientRepository = clientRepository;
        }

        /// <summary> Service method of Login API</summary>
        /// <param name="request">Login model containing user email and password</param>
        public async Task<ResponseViewModel> Login(ClientLoginRequestModel request)
        {
            try
            {
                // Credentials are forwarded untouched; no check or transformation happens at this
                // layer.
                return await _clientRepository.Login(request);
            }
            catch (Exception)
            {
                // The bare throw keeps the original stack trace, so the caller sees the repository
                // exception unchanged.
                throw;
            }
        }

        /// <summary>Service method to register user</summary>
        public async Task<ResponseViewModel> Registration(ClientRegistrationRequest request)
        {
            try
            {
                // No duplicate or field validation is done here before the request reaches the
                // repository.
                return await _clientRepository.Registration(request);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary> Service method of ActivateUser API</summary>
        /// <param name="activationModel"> ActivateUserModel containing user verification code and activation status </param>
        public async Task<ResponseViewModel> ActivateUser(ClientActivationModel activationModel)
        {
            try
            {
                // The client activation model is forwarded as is; an invalid code is reported only
                // through whatever the repository returns or throws.
                return await _clientRepository.ActivateUser(activationModel);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method of SendPasswordResetCode API</summary>
        /// <param name="resendVerificationCodeModel">ResendVerificationCode containing email address</param>
        public async Task<ResponseViewModel> SendPasswordResetCode(ClientResendVerificationCode resendVerificationCodeModel)
        {
            try
            {
                // Shares the ClientResendVerificationCode model with SendActivationCode; the kind
                // of code sent depends only on which repository method is called.
                return await _clientRepository.SendPasswordResetCode(resendVerificationCodeModel);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary> Service method of SendActivationCode API</summary>
        /// <param name="resendVerificationCodeModel">ResendVerificationCode containing email address</param>
        public async Task<ResponseViewModel> SendActivationCode(ClientResendVerificationCode resendVerificationCodeModel)
        {
            try
            {
                return await _clientRepository.SendActivationCode(resendVerificationCodeModel);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method of ResetPassword API</summary>
        /// <param name="resetPasswordModel"> model containing the code and password to reset</param>
        public async Task<ResponseViewModel> ResetPassword(ClientResetPasswordModel resetPasswordModel)
        {
            try
            {
                // The reset code is not inspected here, and nothing ties this call to a prior
                // SendPasswordResetCode.
                return await _clientRepository.ResetPassword(resetPasswordModel);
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
                // An unknown userId is not detected at this layer; the repository's response is
                // returned as is.
                return await _clientRepository.UserProfileById(userId);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary> Update user profile service method</summary>
        /// <param name="model"> User profile model with new details</param>
        public async Task<ResponseViewModel> UpdateUserProfile(ClientProfileUpdateViewModel model, Guid userId)
        {
            try
            {
                // Model first, userId second, the reverse of ChangeUserPassword; the differing
                // types make a swapped call a compile error.
                return await _clientRepository.UpdateUserProfile(model, userId);
            }
            catch
            {
                throw;
            }
        }

        public async Task<ResponseViewModel> UpdateClientProfileImageAsync(Guid userId, string imageName)
        {
            try
            {
                // Only the image name is passed on, not image data; it goes to the repository
                // member UpdateProfileImageAsync.
                return await _clientRepository.UpdateProfileImageAsync(userId, imageName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method to change user password</summary>
        /// <param name="model">change password model with old password and new password field</param>
        /// <param name="userId">User Id</param>
        public async Task<ResponseViewModel> ChangeUserPassword(Guid userId, ClientChangePassRequestModel model)
        {
            try
            {
                // userId comes first here, unlike UpdateUserProfile.
                return await _clientRepository.ChangeUserPassword(userId, model);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary> Service method to get invitation
        /// <param name="code">Client invitation code</param>
        /// <param name="Email"> Email</param>
        /// </summary>
        public async Task<ResponseViewModel> GetClientAgencyByCode(string code, string Email)
        {
            try
            {
                // Forwards to the repository member ClientAcceptInvitationByCode with the code and
                // email as given; the email string is not normalised or checked first.
                return await _clientRepository.ClientAcceptInvitationByCode(code, Email);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary> Service method for Save Agency Invitation Status(Accept/Pending)
        /// <param name="request">Client agnetcy requset</param>
        /// <param name="Email">Email</param>
        /// </summary>
        public async Task<ResponseViewModel> SubmitClientasAssociatedAgency(SubmitAgencyByClientViewModel request, string Email)
        {
            try
            {
                // The user is identified by the email string, not a Guid; the agency request and
                // email are forwarded without checking them against each other.
                return await _clientRepository.SubmitClientasAssociatedAgency(request, Email);
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary> Service method to register client Agency</summary>
        /// <param name="request">Client Agency registration request</param>
        /// <param name="userId">Client/User Id</param>
        public async Task<ResponseViewModel> ClientAgencyRegistration(ClientAgencyRegistrationRequest request, Guid userId)
        {
            try
            {
                // The agency registration is forwarded with the client's userId; no existence
                // check on the client is made here.
                return await _clientRepository.ClientAgencyRegistration(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ResponseViewModel> GetAllAgencyListing(CommonSearchRequestModel request, Guid clientId)
        {
            try
            {
                // The search model and clientId pass through untouched; paging or filtering
                // defaults are not applied here.
                return await _clientRepository.GetAllAgencyListing(request, clientId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method to Client Party List</summary>
        public async Task<ResponseViewModel> GetClientPartyList(Guid userId)
        {
            try
            {
                // Scoped only by the userId the caller supplies; the list is read through the
                // repository on every call.
                return await _clientRepository.GetClientPartyList(userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method to register client Party</summary>
        /// <param name="request"> Client Party Registration Request</param>
        /// <param name="userId"> Client/User Id </param>
        public async Task<ResponseViewModel> RegisterClientParty(ClientPartyRegistrationRequest request, Guid userId)
        {
            try
            {
                // The party registration request is forwarded without validation.
                return await _clientRepository.RegisterClientParty(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ResponseViewModel> GetClientPartyById(Guid id, Guid userId)
        {
            try
            {
                // Both ids are Guids, so the order (party id first, then userId) is not
                // type-checked; a swapped call compiles and sends the wrong values.
                return await _clientRepository.GetClientPartyById(id, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary> Service method to update client Party</summary>
        /// <param name="request">Client Party update request</param>
        /// <param name="userId">User Id</param>
        public async Task<ResponseViewModel> UpdateClientParty(UpdateClientPartyRequestModel request, Guid userId)
        {
            try
            {
                // The update request goes through whole; no merge with stored party data happens
                // here.
                return await _clientRepository.UpdateClientParty(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary> Service method to delete client Party</summary>
        /// <param name="id">Id of Client Party</param>
        /// <param name="userId">User Id</param>
        public async Task<ResponseViewModel> DeleteClientParty(Guid id, Guid userId)
        {
            try
            {
                // Same id-then-userId order as GetClientPartyById; whether the party belongs to
                // this user is not checked at this layer.
                return await _clientRepository.DeleteClientParty(id, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary> Service method to Create Meeting Directly</summary>
        /// <param name="request">Meeting Data Request</param>
        /// <param name="userId">Client User Id</param>
        public async Task<ResponseViewModel> CreateMeetingDirectly(CreateMeetingRequest request, Guid userId)
        {
            try
            {
                // No time-range or overlap check is made here; the meeting request goes straight
                // to the repository.
                return await _clientRepository.CreateMeetingDirectly(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ResponseViewModel> ClientViewCaregiverProfile(Guid careGiverId, Guid userId)
        {
            try
            {
                // Forwards to the repository member named ViewCaregvierProfile, caregiver id first
                // and the viewing client's id second.
                return await _clientRepository.ViewCaregvierProfile(careGiverId, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ResponseViewModel> SetFavoriteCaregiver(CaregiverFavoriteRequest request, Guid userId)
        {
            try
            {
                // The favourite request and userId are passed on unchanged.
                return await _clientRepository.SetFavoriteCaregiver(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ResponseViewModel> UpdateClientAvailabilityAsync(ClientAvailabilityUpdateRequest request, Guid userId)
        {
            try
            {
                // The availability request is forwarded whole, with no merge against stored
                // availability.
                return await _clientRepository.UpdateClientAvailabilityAsync(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<ResponseViewModel> GetRequestMeetingsListAsync(UserMeetingRequestedRequestModel request, Guid clientId)
        {
            // Unlike its neighbours this has no try/catch, but repository exceptions still
            // propagate to the caller through the await.
            return await _clientRepository.GetRequestMeetingsListAsync(request, clientId);
        }
        public async Task<ResponseViewModel> GetUsersMeetingsListAsync(UserMeetingRequestModel model, Guid clientId, byte? meetingStatus)
        {
            try
            {
                // meetingStatus is nullable and passed on as is; a null is not turned into a
                // default status here.
                return await _clientRepository.GetUsersMeetingsListAsync(model, clientId, meetingStatus);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ResponseViewModel> GetMeetingById(Guid meetingId, Guid clientId)
        {
            try
            {
                // Whether this client may see the meeting is not decided at this layer; both ids
                // are just forwarded.
                return await _clientRepository.GetMeetingById(meetingId, clientId);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<ResponseViewModel> CancelMeetingAsync(Guid meetingId, Guid clientId, string cancellationNote)
        {
            // cancellationNote is not required or trimmed; null or empty reaches the repository
            // unchanged.
            return await _clientRepository.CancelMeetingAsync(meetingId, clientId, cancellationNote);
        }

        public async Task<ResponseViewModel> AddClientMeetingNoteAsync(MeetingNoteRequestModel request, Guid clientId)
        {
            // The note request and clientId are forwarded without checking the note text.
            return await _clientRepository.AddClientMeetingNoteAsync(request, clientId);
        }

        public async Task<ResponseViewModel> RescheduleMeetingAsync(RescheduleMeetingRequestModel request, Guid clientId)
        {
            // The new schedule in the request is not validated here; any range checks are outside
            // this method.
            return await _clientRepository.RescheduleMeetingAsync(request, clientId);
        }


        public async Task<ResponseViewModel> GetPairClientWithCaregiver(CommonSearchRequestModel request, Guid clientId)
        {
            // Awaited rather than returned directly, unlike the caregiver-side pairing methods, so
            // this method appears in the async call chain.
            return await _clientRepository.GetPairClientWithCaregiver(request, clientId);
        }

        public async Task<ResponseViewModel> PairClientWithCaregiverAsync(ClientCaregiverPairingRequestModel request, Guid clientId)
        {
            // The pairing request is forwarded without validation.
            return await _clientRepository.PairClientWithCaregiverAsync(request, clientId);
        }

        public async Task<ResponseViewModel> AcceptMeetingAsync(Guid meetingId, Guid clientId)
        {
            // Accept, decline, cancel and reschedule are separate repository calls; this class
            // enforces no order among them.
            return await _clientRepository.AcceptMeetingAsync(meetingId, clientId);
        }

        public async Task<ResponseViewModel> DeclineMeetingAsync(Guid meetingId, Guid clientId, string declineNote)
        {
            // declineNote gets no null or empty check before forwarding.
            return await _clientRepository.DeclineMeetingAsync(meetingId, clientId, declineNote);
        }

        public async Task<ResponseViewModel> DeleteProfileById(Guid clientId)
        {
            // Only the client id is taken; no confirmation step happens here before the delete is
            // forwarded.
            return await _clientRepository.DeleteProfileById(clientId);
        }
        public async Task<ResponseViewModel> GetAssociatedAgenciesById(Guid clientId)
        {
            // Read through the repository on every call; nothing is cached in this service.
            return await _clientRepository.GetAssociatedAgenciesById(clientId);
        }

        public async Task<ResponseViewModel> LookingForCaregiverUpdateStatus(bool status, Guid clientId)
        {
            // The flag comes before the id here, unlike most methods where the Guid is last.
            return await _clientRepository.LookingForCaregiverUpdateStatus(status, clientId);
        }

        public async Task<ResponseViewModel> Logout(LogoutRequestModel logout, Guid userId)
        {
            // This service holds no session or token state, so nothing local needs clearing; the
            // model and id are forwarded.
            return await _clientRepository.Logout(logout, userId);
        }
        public async Task<ResponseViewModel> GetFavoriteCaregivers(CommonSearchRequestModel request, Guid clientId)
        {
            // The search model and clientId pass through unchanged.
            return await _clientRepository.GetFavoriteCaregivers(request, clientId);
        }

        public async Task<ResponseViewModel> GetIndependentClientSettingData(Guid clientId)
        {
            // Every call reads through the repository; no setting data is kept here.
            return await _clientRepository.GetIndependentClientSettingData(clientId);
        }

        public async Task<ResponseViewModel> UpdateIndependentClientStatus(IndependentClientFlagModel model, Guid clientId)
        {
            // The flag model goes first and the id second, matching the repository call.
            return await _clientRepository.UpdateIndependentClientStatus(model, clientId);
        }
    }
}
