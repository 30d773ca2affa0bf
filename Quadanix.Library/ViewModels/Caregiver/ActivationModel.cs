/*
 * Pairs an email address with a verification code for account activation.
 */
namespace Quadanix.Library.ViewModels.Caregiver
{
    public class ActivationModel
    {
        public string Email { get; set; }
        public string VerificationCode { get; set; }
    }
}
