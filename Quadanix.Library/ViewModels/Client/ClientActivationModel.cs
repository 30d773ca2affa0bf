/*
 * Pairs a client email with the verification code for activation.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class ClientActivationModel
    {
        public string Email { get; set; }
        public string VerificationCode { get; set; }
    }
}
