/*
 * IsAgencyActive and Status are ints, so byte or bit columns pass through Convert.ChangeType.
 * Under ConvertToList, a NULL in a value-type column such as RoleId or AgencyId yields 0 or
 * Guid.Empty.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    /// <summary>
    /// Row model of sp_GetAgencyUserDataForLogin.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class AgencyLoginSPViewModel
    {
        public Guid AgencyId { get; set; }
        public string AgencyName { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public Guid Id { get; set; }
        public int IsAgencyActive { get; set; }
        public string LastName { get; set; }
        public string? Password { get; set; }
        public string ProfileImagePath { get; set; }
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public int Status { get; set; }
    }
}
