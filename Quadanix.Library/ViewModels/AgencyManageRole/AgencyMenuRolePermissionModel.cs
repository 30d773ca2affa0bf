namespace Quadanix.Library.ViewModels.AgencyManageRole
{
    /// <summary>
    /// Row model of sp_GetAgencyRoleById.Tables[1]: property names are the procedure's column names.
    /// </summary>
    public class AgencyMenuRolePermissionModel
    {
    }
}
