namespace Quadanix.Library.ViewModels.AgencyUser
{
    /// <summary>
    /// Row model of sp_GetAgencyUserById.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class AgencyUserViewModel
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public byte Status { get; set; }
        public byte InvitationStatus { get; set; }
    }
}
