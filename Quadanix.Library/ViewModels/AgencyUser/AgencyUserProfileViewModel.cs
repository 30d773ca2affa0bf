namespace Quadanix.Library.ViewModels.AgencyUser
{
    /// <summary>
    /// Row model of sp_GetAgencyUserById.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class AgencyUserProfileViewModel
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string RoleName { get; set; }
        public string ProfileImagePath { get; set; }
        public string AgencyName { get; set; }
    }
}
