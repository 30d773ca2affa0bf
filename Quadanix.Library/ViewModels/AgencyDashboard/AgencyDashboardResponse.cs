/*
 * Holds the agency dashboard reply: a set of int counts paired with a list of meeting entries.
 * Each entry keeps its date and times apart, with MeetingDate as a DateTime and the start, end and
 * clock values as TimeSpan.
 */
namespace Quadanix.Library.ViewModels.AgencyDashboard
{
    public class AgencyDashboardResponse
    {
        public AgencyDashboardKpiResponse KeyMetrics { get; set; }
        /// <summary>
        /// TodayMeetings has no initializer, so it stays null unless assigned.
        /// </summary>
        public List<AgencyTodayMeetingItem> TodayMeetings { get; set; }
    }

    public class AgencyDashboardKpiResponse
    {
        public int TotalClients { get; set; }
        public int TotalCaregivers { get; set; }
        public int CompletedMeetings { get; set; }
        public int AcceptedMeetings { get; set; }
        public int CaregiversOpenToWork { get; set; }
        public int ClientsLookingForCaregiver { get; set; }
        public int TotalClientsPaired { get; set; }
    }

    public class AgencyTodayMeetingItem
    {
        public Guid MeetingId { get; set; }
        public string? ClientName { get; set; }
        public string? CaregiverName { get; set; }
        public DateTime MeetingDate { get; set; }

        /// <summary>
        /// StartTime and EndTime cannot be null, while the clock-in and clock-out values below are
        /// nullable and may be absent.
        /// </summary>
        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }

        // Clock-In / Clock-Out
        public TimeSpan? CaregiverClockInTime { get; set; }
        public TimeSpan? CaregiverClockOutTime { get; set; }
        /// <summary>
        /// Status is a raw byte, and the nullable StatusText beside it is set on its own.
        /// </summary>
        public byte Status { get; set; }
        public string? StatusText { get; set; }
    }

}
