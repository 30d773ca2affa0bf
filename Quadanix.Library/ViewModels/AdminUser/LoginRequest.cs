/*
 * Login input holding the e-mail address and password to check.
 */
namespace Quadanix.Library.ViewModels.AdminUser
{
    public class LoginRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
