/*
 * Carries the email and password submitted for an agency sign-in.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class AgencyLoginModel
    {
        public string Email { get; set; }

        public string Password { get; set; }
    }
}
