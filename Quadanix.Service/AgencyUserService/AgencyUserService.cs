/*
 * Forwards agency staff account operations to the injected agency user repository: login, user
 * list and CRUD, status change, reset code and password reset, invitation password setup, profile,
 * password change and invitation resend. It mirrors the admin user service but takes
 * agency-specific models. Users are listed with GridRequestFilterWithIdModel instead of the plain
 * grid filter. Some methods await and others return the repository task directly; the repository's
 * result is passed on as is.
 */
using Quadanix.Interface.Repository.AgencyUserRepository;
using Quadanix.Interface.Services.AgencyUserService;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using System;
using System.Threading.Tasks;

namespace Quadanix.Service.AgencyUserService
{
    public class AgencyUserService : IAgencyUserService
    {
        private readonly IAgencyUserRepository _agencyUserRepository;

        public AgencyUserService(IAgencyUserRepository agencyUserRepository)
        {
            _agencyUserRepository = agencyUserRepository;
        }

        #region Login
        // Login Service
        public async Task<ResponseViewModel> Login(AgencyLoginModel request)
        {
            return await _agencyUserRepository.Login(request);
        }
        #endregion

        #region AGENCY USER
        //List
        public Task<ResponseViewModel> GetAllAgencyUserAsync(GridRequestFilterWithIdModel request)
        {
            // The extra id in GridRequestFilterWithIdModel is passed through without any check at
            // this layer.
            return _agencyUserRepository.GetAllAgencyUserAsync(request);
        }

        //View
        public Task<ResponseViewModel> GetAgencyUserByIdAsync(Guid Id)
        {
            return _agencyUserRepository.GetAgencyUserByIdAsync(Id);
        }

        //Add
        public Task<ResponseViewModel> AddAgencyUserAsync(AddAgencyUserModel model)
        {
            return _agencyUserRepository.AddAgencyUserAsync(model);
        }

        //Update
        public Task<ResponseViewModel> UpdateAgencyUserAsync(UpdateAgencyUserModel model)
        {
            return _agencyUserRepository.UpdateAgencyUserAsync(model);
        }

        //Delete
        public Task<ResponseViewModel> DeleteAgencyUserAsync(Guid Id, Guid UpdatedBy)
        {
            // Id is the user being deleted and UpdatedBy is the acting user. Both are Guids, so
            // swapped arguments would still compile.
            return _agencyUserRepository.DeleteAgencyUserAsync(Id, UpdatedBy);
        }

        //Update Status
        public Task<ResponseViewModel> UpdateAgencyUserStatusAsync(UpdateAgencyUserStausModel model, Guid UpdatedBy)
        {
            // The status comes in UpdateAgencyUserStausModel, an agency-specific type, rather than
            // the UpdateStatusModel that the admin services use.
            return _agencyUserRepository.UpdateAgencyUserStatusAsync(model, UpdatedBy);
        }

        // Agency Send Password Reset Code
        public Task<ResponseViewModel> AgencySendPasswordResetCode(AgencyResendVerificationCode resendVerificationCodeModel)
        {
            // Sending the code and applying it are separate calls; ResetPassword below receives
            // its own model, and the service keeps nothing between the two.
            return _agencyUserRepository.AgencySendPasswordResetCode(resendVerificationCodeModel);
        }

        // Reset Password
        public Task<ResponseViewModel> ResetPassword(AgencyUserResetPasswordModel resetPasswordModel)
        {
            return _agencyUserRepository.ResetPassword(resetPasswordModel);
        }

        // Accept agency invitation Set Password
        public async Task<ResponseViewModel> SetInviteUserPasswordAsync(SetInviteUserPasswordRequestModel request)
        {
            return await _agencyUserRepository.SetInviteUserPasswordAsync(request);
        }

        // Profile
        public async Task<ResponseViewModel> GetProfileByIdAsync(Guid userID)
        {
            return await _agencyUserRepository.GetProfileByIdAsync(userID);
        }

        // Change Password
        #region Change Password
        public async Task<ResponseViewModel> ChangeUserPassword(Guid userId, UserChangePassRequestModel model)
        {
            // Any exception from the repository still reaches the caller; the catch block does not
            // turn it into a ResponseViewModel.
            try
            {
                return await _agencyUserRepository.ChangeUserPassword(userId, model);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        #endregion

        // Resend Invitation Link
        public async Task<ResponseViewModel> ResendInvitationMail(AgencyInvitationModel model)
        {
            // Takes an AgencyInvitationModel, whereas the admin counterpart ResendInvitationLink
            // takes only a user Guid.
            return await _agencyUserRepository.ResendInvitationMail(model);
        }
        #endregion AGENCY USER
    }
}
