namespace Quadanix.Library.ViewModels.AdminManageRole
{
    public class RolePermissionDto
    {
    }
}
