namespace Quadanix.Library.ViewModels.AdminUser
{
    /// <summary>
    /// Row model of sp_GetAllAdminUserList.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class AdminUserListModel
    {
    }
}
