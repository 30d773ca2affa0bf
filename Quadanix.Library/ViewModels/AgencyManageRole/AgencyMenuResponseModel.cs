/*
 * Wraps the agency menu entries in a list that starts empty, not null.
 */
namespace Quadanix.Library.ViewModels.AgencyManageRole
{
    public class AgencyMenuResponseModel
    {
        public List<AgencyMenuListModel> AgencyMenuList { get; set; } = new List<AgencyMenuListModel>();
    }
}
