namespace Quadanix.Library.ViewModels.AdminUser
{
    /// <summary>
    /// Row model of sp_GetAdminUserDataForLogin.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class LoginSPViewModel
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public Guid Id { get; set; }
        public bool IsAnyNewSupportTicket { get; set; }
        public string LastName { get; set; }
        public string? Password { get; set; }
        public string ProfileImagePath { get; set; }
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public byte Status { get; set; }
    }
}
