/*
 * Admin account contract covering invitations (add, resend the link, set the invited user's
 * password), login, reset codes and password reset, password change, profile reads, CRUD over a
 * filtered grid, and status changes. Every method is asynchronous and returns a ResponseViewModel.
 * Delete and status update also take the acting user's Guid.
 */
using Quadanix.Library.ViewModels.AdminUser;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Common.MasterStatusModel;

namespace Quadanix.Interface.Repository.AdminUserRepository
{
    public interface IAdminUserRepository
    {
        Task<ResponseViewModel> AddAdminUserAsync(AddAdminUserModel model);
        Task<ResponseViewModel> AdminSendPasswordResetCode(ResendVerificationCode resendVerificationCodeModel);
        Task<ResponseViewModel> ChangeUserPassword(Guid userId, UserChangePassRequestModel model);
        Task<ResponseViewModel> DeleteAdminUserAsync(Guid Id, Guid UpdatedBy);
        Task<ResponseViewModel> GetAdminUserByIdAsync(Guid id);
        Task<ResponseViewModel> GetAllAdminUserAsync(GridRequestFilterModel request);
        Task<ResponseViewModel> GetProfileByIdAsync(Guid userId);
        /// <summary>
        /// Login, the reset methods and the invitation-password method take only request models,
        /// whereas the profile and password-change methods also take a user Guid.
        /// </summary>
        Task<ResponseViewModel> Login(LoginRequest request);
        Task<ResponseViewModel> ResendInvitationLink(Guid userid);
        Task<ResponseViewModel> ResetPassword(AdminUserResetPasswordModel resetPasswordModel);
        Task<ResponseViewModel> SetInviteAdminUserPasswordAsync(SetInviteUserPasswordRequestModel request);
        Task<ResponseViewModel> UpdateAdminUserAsync(UpdateAdminUserModel model);
        Task<ResponseViewModel> UpdateAdminUserStatusAsync(UpdateStatusModel model, Guid UpdatedBy);
    }
}
