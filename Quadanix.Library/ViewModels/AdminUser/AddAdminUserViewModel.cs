/*
 * Input for adding an admin user: e-mail, phone and role id, with optional first and last names.
 */
namespace Quadanix.Library.ViewModels.AdminUser
{
    public class AddAdminUserViewModel
    {
        public string Email { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string Phone { get; set; }
        public int RoleId { get; set; }
    }
}
