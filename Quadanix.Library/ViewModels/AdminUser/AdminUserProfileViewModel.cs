/*
 * An admin user's profile fields: id, first and last name, e-mail and phone.
 */
namespace Quadanix.Library.ViewModels.AdminUser
{
    public class AdminUserProfileViewModel
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public Guid Id { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
    }
}
