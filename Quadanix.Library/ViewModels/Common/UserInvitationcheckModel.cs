/*
 * Carries a user type as an int and an invitation token to check.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class UserInvitationcheckModel
    {
        public int UserType { get; set; }
        public string? Token { get; set; }
    }
}
