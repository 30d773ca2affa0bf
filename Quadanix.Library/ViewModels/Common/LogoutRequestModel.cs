/*
 * Carries the optional FcmToken sent with a logout request.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class LogoutRequestModel
    {
        public string? FcmToken { get; set; }
    }
}
