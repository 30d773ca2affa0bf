/*
 * Pairs a total count with a list of agency client rows; the list starts empty.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class AgencyClientDataModel
    {
        public int Total { get; set; }
        public List<AgencyClientListViewModel> ClientList { get; set; } = new List<AgencyClientListViewModel>();
    }
}
