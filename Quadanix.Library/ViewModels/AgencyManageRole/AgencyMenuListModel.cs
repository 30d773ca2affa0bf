/*
 * Describes one menu entry with a numeric id, a name and an integer sort position.
 */
namespace Quadanix.Library.ViewModels.AgencyManageRole
{
    public class AgencyMenuListModel
    {
        public int MenuId { get; set; }

        public string MenuName { get; set; }

        public int MenuOrder { get; set; }
    }
}
