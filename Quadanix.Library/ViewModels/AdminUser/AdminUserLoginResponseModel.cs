/*
 * Admin login answer: the user's id, names, e-mail and image path, the token, a new-support-ticket
 * flag and per-menu permission rows.
 */
namespace Quadanix.Library.ViewModels.AdminUser
{
    public class AdminUserLoginResponseModel
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public bool IsAnyNewSupportTicket { get; set; }
        public string LastName { get; set; }
        public List<AdminUserFormPermissionModel> MenuPermissions { get; set; }
        public string ProfileImagePath { get; set; }
        public string Token { get; set; }
        public Guid UserId { get; set; }
    }
}
