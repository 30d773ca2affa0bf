/*
 * Declares no properties, so an instance of it holds nothing.
 */
namespace Quadanix.Library.ViewModels.AgencyManageRole
{
    public class AgencyRolePermissionModel
    {
    }
}
