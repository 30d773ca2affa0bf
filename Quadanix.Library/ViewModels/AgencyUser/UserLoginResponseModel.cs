/*
 * Carries what an agency user's login returns: identity, agency name, profile image path, a token,
 * and one UserFormPermissionModel per menu for the permission list.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class UserLoginResponseModel
    {
        public string AgencyName { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public List<UserFormPermissionModel> MenuPermissions { get; set; }
        public string ProfileImagePath { get; set; }
        public string Token { get; set; }
        public Guid UserId { get; set; }
    }
}
