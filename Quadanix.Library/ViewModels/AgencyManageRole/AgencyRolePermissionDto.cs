namespace Quadanix.Library.ViewModels.AgencyManageRole
{
    /// <summary>
    /// One menu's permissions for a role; a row of the role-permission table type.
    /// </summary>
    public class AgencyRolePermissionDto
    {
        public int MenuId { get; set; }
        public bool CanView { get; set; }
        public bool CanAdd { get; set; }
        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }
    }
}
