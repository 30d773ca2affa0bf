/*
 * Pairs a total with meeting rows. Meetings starts as an empty list, not null.
 */
namespace Quadanix.Library.ViewModels.Agency
{
    public class AgencyViewMeetingsDataModel
    {
        public int Total { get; set; }

        public List<AgencyMeetingListViewModel> Meetings { get; set; } = new List<AgencyMeetingListViewModel>();
    }
}
