/*
 * Asks to resend a verification code of a given type, optionally the same code.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class ClientResendVerificationCode
    {
        public string? Email { get; set; }
        public bool IsSameCodeSend { get; set; }
        public int VerificationCodeType { get; set; }
    }
}
