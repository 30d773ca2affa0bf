/*
 * Password reset input: the e-mail, new password and verification code.
 */
namespace Quadanix.Library.ViewModels.AdminUser
{
    public class AdminUserResetPasswordModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string VerificationCode { get; set; }
    }
}
