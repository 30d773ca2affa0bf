/*
 * Pairs agency role rows with a total. The list has no initializer, so it starts null.
 */
namespace Quadanix.Library.ViewModels.AgencyManageRole
{
    public class AgencyRoleDataModel
    {
        public List<AgencyRoleListModel> AgencyRoleList { get; set; }

        public int Total { get; set; }
    }
}
