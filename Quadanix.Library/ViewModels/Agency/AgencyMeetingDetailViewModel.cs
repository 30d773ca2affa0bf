/*
 * Extends a meeting list row with total hours and a list of notes, which starts empty rather than
 * null.
 */
using Quadanix.Library.ViewModels.Meetings;

namespace Quadanix.Library.ViewModels.Agency
{
    public class AgencyMeetingDetailViewModel : AgencyMeetingListViewModel
    {
        public decimal TotalHours { get; set; }

        public List<MeetingNotesList> MeetingNotes { get; set; } = new List<MeetingNotesList>();
    }
}
