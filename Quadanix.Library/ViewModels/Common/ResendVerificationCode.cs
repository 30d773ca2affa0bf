/*
 * Resend request for a code type, with a flag to reuse the same code.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class ResendVerificationCode
    {
        public string Email { get; set; }
        public bool IsSameCodeSend { get; set; }
        public int VerificationCodeType { get; set; }
    }
}
