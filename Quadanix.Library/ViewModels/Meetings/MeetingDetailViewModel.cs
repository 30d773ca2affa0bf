/*
 * Describes one meeting: its date, scheduled start and end as DateTime, and actual clock-in and
 * clock-out as TimeOnly. It also holds notes, the other party, status, schedule details, and the
 * caregiver and client ids.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Meetings
{
    public class MeetingDetailViewModel
    {
        public Guid MeetingId { get; set; }
        public DateOnly Date { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public TimeOnly? ClockIn { get; set; }
        public TimeOnly? ClockOut { get; set; }
        /// <summary>
        /// Not initialized, so the list is null until assigned.
        /// </summary>
        public List<MeetingNotesList> MeetingNotes { get; set; }
        public string IntroNotes { get; set; }
        /// <summary>
        /// OtherPartyName defaults to an empty string rather than null.
        /// </summary>
        public string? OtherPartyName { get; set; } = "";
        public int? MeetingStatus { get; set; }
        public bool? IsCaregiverCheckedIn { get; set; }
        public string DaysName { get; set; }
        public byte? ScheduleType { get; set; }
        public int? AvailableHours { get; set; }
        /// <summary>
        /// Held as text with a default of "false", not as a bool.
        /// </summary>
        public string? IsCreatedByMe { get; set; } = "false";
        public Guid CaregiverId { get; set; }
        public Guid ClientId { get; set; }
    }
}
