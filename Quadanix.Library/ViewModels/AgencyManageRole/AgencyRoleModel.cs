namespace Quadanix.Library.ViewModels.AgencyManageRole
{
    /// <summary>
    /// Row model of sp_GetAgencyRoleById.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class AgencyRoleModel
    {
        public List<AgencyMenuRolePermissionModel> PermissionModel { get; set; }
    }
}
