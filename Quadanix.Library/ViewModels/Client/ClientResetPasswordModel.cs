/*
 * Client password reset input: email, verification code and a nullable new password.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class ClientResetPasswordModel
    {
        public string Email { get; set; }
        public string? Password { get; set; }
        public string VerificationCode { get; set; }
    }
}
