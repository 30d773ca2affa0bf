namespace Quadanix.Library.ViewModels.AgencyManageRole
{
    /// <summary>
    /// Row model of sp_GetAllAgencyRoleList.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class AgencyRoleListModel
    {
    }
}
