/*
 * Input for adding an agency user: e-mail, first and last name, optional phone and role id.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class AddAgencyUserViewModel
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string? Phone { get; set; }
        public int RoleId { get; set; }
    }
}
