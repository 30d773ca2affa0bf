/*
 * Carries a signed-in user's identity: user and agency ids, names, e-mail, image path, role id and
 * name, and an optional unique id.
 */
namespace Quadanix.Library.Models
{
    public class UserClaimModel
    {
        public Guid AgencyId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ProfileImagePath { get; set; }
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public string? UniqueId { get; set; }
        public Guid UserId { get; set; }
    }
}
