namespace Quadanix.Library.ViewModels.AdminUser
{
    /// <summary>
    /// Row model of sp_GetAdminUserById.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class AdminUserViewModel
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public Guid Id { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
    }
}
