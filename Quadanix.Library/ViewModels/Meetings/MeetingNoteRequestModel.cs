/*
 * Request that adds a note to a meeting; the note type is optional and null when omitted.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Meetings
{
    public class MeetingNoteRequestModel
    {
        [Required]
        public Guid MeetingId { get; set; }
        public int? MeetingNoteType { get; set; }
        [Required]
        public string Notes { get; set; }
    }
}
