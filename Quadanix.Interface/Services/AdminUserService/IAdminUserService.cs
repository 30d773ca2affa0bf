/*
 * Declares admin account flows: login, invitation resend, setting a password from an invitation,
 * and sending and using a reset code. Only ResendInvitationLink takes a user Guid; the rest carry
 * identity in their models.
 */
using Quadanix.Library.ViewModels.AdminUser;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Interface.Services.AdminUserService
{
    public interface IAdminUserService
    {
        Task<ResponseViewModel> AdminSendPasswordResetCode(ResendVerificationCode resendVerificationCodeModel);
        Task<ResponseViewModel> Login(LoginRequest request);
        Task<ResponseViewModel> ResendInvitationLink(Guid userid);
        Task<ResponseViewModel> ResetPassword(AdminUserResetPasswordModel model);
        Task<ResponseViewModel> SetInviteAdminUserPasswordAsync(SetInviteUserPasswordRequestModel request);
    }
}
