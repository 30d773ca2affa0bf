namespace Quadanix.Library.ViewModels.AdminUser
{
    /// <summary>
    /// Row model of sp_GetAdminUserDataForLogin.Tables[1]: property names are the procedure's column names.
    /// </summary>
    public class AdminUserFormPermissionModel
    {
        public int MenuId { get; set; }
        public string MenuName { get; set; }
        public string MenuDisplayName { get; set; }
        public bool CanView { get; set; }
        public bool CanAdd { get; set; }
        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }
    }
}
