/*
 * Pairs a total with agency user rows in a list that starts empty, not null.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class AgencyUserDataModel
    {
        public int Total { get; set; }

        public List<AgencyUserListModel> AgencyUserList { get; set; } = new List<AgencyUserListModel> { };
    }
}
