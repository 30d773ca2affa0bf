/*
 * Forwards admin account operations to the injected admin user repository: login, user list and
 * CRUD, status change, reset code and password reset, invitation password setup, profile, password
 * change and invitation resend. The reset flow is split across two calls with different models:
 * AdminSendPasswordResetCode takes a ResendVerificationCode, and ResetPassword takes an
 * AdminUserResetPasswordModel. The service keeps nothing between these calls. Some methods await
 * and others return the repository task directly; either way, results are passed on unchanged.
 */
using Quadanix.Interface.Repository.AdminUserRepository;
using Quadanix.Interface.Services.AdminUserService;
using Quadanix.Library.ViewModels.AdminUser;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Common.MasterStatusModel;
using System;
using System.Threading.Tasks;

namespace Quadanix.Service.AdminUserService
{
    public class AdminUserService : IAdminUserService
    {
        private readonly IAdminUserRepository _adminUserRepository;

        public AdminUserService(IAdminUserRepository adminUserRepository)
        {
            _adminUserRepository = adminUserRepository;
        }

        #region Login
        // Login Service
        public async Task<ResponseViewModel> Login(LoginRequest request)
        {
            // Credential checking and the content of the returned ResponseViewModel come entirely
            // from the repository.
            return await _adminUserRepository.Login(request);
        }
        #endregion

        #region ADMIN USER
        //List
        public Task<ResponseViewModel> GetAllAdminUserAsync(GridRequestFilterModel request)
        {
            // The grid filter is passed through untouched, so the repository applies whatever the
            // GridRequestFilterModel carries.
            return _adminUserRepository.GetAllAdminUserAsync(request);
        }

        //View
        public Task<ResponseViewModel> GetAdminUserByIdAsync(Guid Id)
        {
            return _adminUserRepository.GetAdminUserByIdAsync(Id);
        }

        //Add
        public Task<ResponseViewModel> AddAdminUserAsync(AddAdminUserModel model)
        {
            return _adminUserRepository.AddAdminUserAsync(model);
        }

        //Update
        public Task<ResponseViewModel> UpdateAdminUserAsync(UpdateAdminUserModel model)
        {
            return _adminUserRepository.UpdateAdminUserAsync(model);
        }

        //Delete
        public Task<ResponseViewModel> DeleteAdminUserAsync(Guid Id, Guid UpdatedBy)
        {
            // Id is the user to remove and UpdatedBy is the acting user. Both are Guids, so
            // swapped arguments would still compile.
            return _adminUserRepository.DeleteAdminUserAsync(Id, UpdatedBy);
        }

        //Update Status
        public Task<ResponseViewModel> UpdateAdminUserStatusAsync(UpdateStatusModel model, Guid UpdatedBy)
        {
            return _adminUserRepository.UpdateAdminUserStatusAsync(model, UpdatedBy);
        }

        // Reset Password
        public Task<ResponseViewModel> ResetPassword(AdminUserResetPasswordModel model)
        {
            return _adminUserRepository.ResetPassword(model);
        }

        // Admin Send Password Reset Code
        public Task<ResponseViewModel> AdminSendPasswordResetCode(ResendVerificationCode resendVerificationCodeModel)
        {
            return _adminUserRepository.AdminSendPasswordResetCode(resendVerificationCodeModel);
        }

        // Accept admin invitation Set Password
        public async Task<ResponseViewModel> SetInviteAdminUserPasswordAsync(SetInviteUserPasswordRequestModel request)
        {
            // Takes SetInviteUserPasswordRequestModel, the same request type
            // AgencyUserService.SetInviteUserPasswordAsync uses, but sends it to the admin
            // repository.
            return await _adminUserRepository.SetInviteAdminUserPasswordAsync(request);
        }

        // Profile
        public async Task<ResponseViewModel> GetProfileByIdAsync(Guid userID)
        {
            return await _adminUserRepository.GetProfileByIdAsync(userID);
        }

        // Change Password
        #region Change Password
        public async Task<ResponseViewModel> ChangeUserPassword(Guid userId, UserChangePassRequestModel model)
        {
            // Any exception from the repository still reaches the caller; the catch block does not
            // turn it into a ResponseViewModel.
            try
            {
                return await _adminUserRepository.ChangeUserPassword(userId, model);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        #endregion

        // Resend Invitation Link
        public async Task<ResponseViewModel> ResendInvitationLink(Guid userid)
        {
            // Takes only the user's Guid, unlike the agency counterpart, which takes an
            // AgencyInvitationModel.
            return await _adminUserRepository.ResendInvitationLink(userid);
        }
        #endregion ADMIN USER
    }
}
