namespace Quadanix.Library.ViewModels.AgencyUser
{
    /// <summary>
    /// Row model of sp_GetAgencyUserDataForLogin.Tables[1]: property names are the procedure's column names.
    /// </summary>
    public class UserFormPermissionModel
    {
    }
}
