/*
 * Declares agency user account operations: adding, editing, status changes, deleting, listing and
 * profile reads, plus login, invitation resend and password set, reset and change.
 */
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Interface.Services.AgencyUserService
{
    public interface IAgencyUserService
    {
        Task<ResponseViewModel> AddAgencyUserAsync(AddAgencyUserModel model);
        Task<ResponseViewModel> AgencySendPasswordResetCode(AgencyResendVerificationCode resendVerificationCodeModel);
        Task<ResponseViewModel> ChangeUserPassword(Guid userId, UserChangePassRequestModel model);
        Task<ResponseViewModel> DeleteAgencyUserAsync(Guid Id, Guid UpdatedBy);
        Task<ResponseViewModel> GetAgencyUserByIdAsync(Guid Id);
        Task<ResponseViewModel> GetAllAgencyUserAsync(GridRequestFilterWithIdModel request);
        Task<ResponseViewModel> GetProfileByIdAsync(Guid userID);
        /// <summary>
        /// Login, ResetPassword, AgencySendPasswordResetCode and SetInviteUserPasswordAsync take
        /// only a model; ChangeUserPassword and GetProfileByIdAsync take the user Guid separately.
        /// </summary>
        Task<ResponseViewModel> Login(AgencyLoginModel request);
        Task<ResponseViewModel> ResendInvitationMail(AgencyInvitationModel model);
        Task<ResponseViewModel> ResetPassword(AgencyUserResetPasswordModel resetPasswordModel);
        Task<ResponseViewModel> SetInviteUserPasswordAsync(SetInviteUserPasswordRequestModel request);
        Task<ResponseViewModel> UpdateAgencyUserAsync(UpdateAgencyUserModel model);
        Task<ResponseViewModel> UpdateAgencyUserStatusAsync(UpdateAgencyUserStausModel model, Guid UpdatedBy);
    }
}
