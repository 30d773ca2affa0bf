namespace Quadanix.Library.ViewModels.AdminUser
{
    /// <summary>
    /// Row model of sp_GetAdminUserDataForLogin.Tables[1]: property names are the procedure's column names.
    /// </summary>
    public class AdminUserFormPermissionModel
    {
    }
}
