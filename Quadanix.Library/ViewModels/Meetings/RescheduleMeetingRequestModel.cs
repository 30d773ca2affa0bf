/*
 * Request to move a meeting to new start and end times. It can also carry a note, a reason, a
 * date, a time slot and an approval status.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Meetings
{
    public class RescheduleMeetingRequestModel
    {
        [Required]
        public Guid MeetingId { get; set; }
        /// <summary>
        /// A nullable DateTime with [Required], so an omitted value is null and fails validation,
        /// unlike the non-nullable Guid above.
        /// </summary>
        [Required]
        public DateTime? StartTime { get; set; }
        [Required]
        public DateTime? EndTime { get; set; }
        public string? Note { get; set; }
        public DateTime? SchedulingDateTime { get; set; }
        public byte ApprovedStatus { get; set; }
        public DateTime? Date { get; set; }
        public string? TimeSlot { get; set; }
        public string? ReschedulingReason { get; set; }
    }
}
