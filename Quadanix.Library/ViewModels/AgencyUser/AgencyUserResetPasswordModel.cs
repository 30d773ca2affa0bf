/*
 * Agency password reset input: e-mail, new password and verification code.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class AgencyUserResetPasswordModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string VerificationCode { get; set; }
    }
}
