/*
 * Declares caregiver sign-up, activation, login and password reset, each taking only a request
 * model, plus an agency lookup driven by a text string.
 */
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Interface.Services.CaregiverService
{
    public interface ICaregiverService
    {
        Task<ResponseViewModel> ActivateUser(ActivationModel activationModel);
        Task<ResponseViewModel> GetAllAgencyAsync(string text);
        Task<ResponseViewModel> Login(CaregiverLoginRequest request);
        Task<ResponseViewModel> Registration(CaregiverRegistrationRequest request);
        Task<ResponseViewModel> ResetPassword(CaregiverResetPasswordModel resetPasswordModel);
        /// <summary>
        /// SendActivationCode and SendPasswordResetCode share the ResendVerificationCode model.
        /// </summary>
        Task<ResponseViewModel> SendActivationCode(ResendVerificationCode resendVerificationCodeModel);
        Task<ResponseViewModel> SendPasswordResetCode(ResendVerificationCode resendVerificationCodeModel);
    }
}
