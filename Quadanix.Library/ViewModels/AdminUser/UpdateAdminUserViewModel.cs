/*
 * Input for updating an admin user by Id: e-mail, phone, role id and optional first and last
 * names.
 */
namespace Quadanix.Library.ViewModels.AdminUser
{
    public class UpdateAdminUserViewModel
    {
        public string Email { get; set; }
        public string? FirstName { get; set; }
        public Guid Id { get; set; }
        public string? LastName { get; set; }
        public string Phone { get; set; }
        public int RoleId { get; set; }
    }
}
