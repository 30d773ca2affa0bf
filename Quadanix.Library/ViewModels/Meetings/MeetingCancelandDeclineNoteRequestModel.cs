/*
 * Request with a meeting id and the required note given when a meeting is cancelled or declined.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Meetings
{
    public class MeetingCancelandDeclineNoteRequestModel
    {
        [Required]
        public Guid MeetingId { get; set; }
        [Required]
        public string Notes { get; set; }
    }
}
