/*
 * Describes one meeting row: its Guid, client and caregiver names, scheduled start and end, clock
 * times and status.
 */
namespace Quadanix.Library.ViewModels.Agency
{
    public class AgencyMeetingListViewModel
    {
        public Guid MeetingId { get; set; }

        public string? ClientName { get; set; }

        public string? CaregiverName { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        /// <summary>
        /// ClockIn and ClockOut are nullable TimeSpans kept apart from the DateTime schedule, and
        /// they stay null until set.
        /// </summary>
        public TimeSpan? ClockIn { get; set; }

        public TimeSpan? ClockOut { get; set; }

        /// <summary>
        /// The status is held both as a raw byte and as display text, and each is set on its own.
        /// </summary>
        public byte MeetingStatus { get; set; }

        public string StatusText { get; set; }
    }
}
