/*
 * Requests a meeting with the caregiver named by CaregiverId; times and notes may be null.
 */
namespace Quadanix.Library.ViewModels.Meetings
{
    public class CreateMeetingRequest
    {
        public Guid CaregiverId { get; set; }
        public DateTime? EndTime { get; set; }
        public bool IsIndependent { get; set; }
        public string? Notes { get; set; }
        public DateTime? StartTime { get; set; }
    }
}
