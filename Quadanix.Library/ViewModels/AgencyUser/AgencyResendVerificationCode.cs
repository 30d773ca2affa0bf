/*
 * Resend input: an e-mail, a code-type number, and whether the same code is resent.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class AgencyResendVerificationCode
    {
        public string Email { get; set; }
        public bool IsSameCodeSend { get; set; }
        public int VerificationCodeType { get; set; }
    }
}
