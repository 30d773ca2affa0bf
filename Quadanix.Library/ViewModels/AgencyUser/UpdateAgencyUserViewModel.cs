/*
 * Input for updating an agency user by Id: e-mail, first and last name, optional phone and role
 * id.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class UpdateAgencyUserViewModel
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public Guid Id { get; set; }
        public string LastName { get; set; }
        public string? Phone { get; set; }
        public int RoleId { get; set; }
    }
}
