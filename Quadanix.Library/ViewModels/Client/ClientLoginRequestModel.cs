/*
 * Client login input: email, password and an optional device token that may be null.
 */
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Library.ViewModels.Client
{
    public class ClientLoginRequestModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public UserDeviceTokenModel? UserDeviceToken { get; set; }
    }
}
