/*
 * Requests a meeting with the client named by ClientId; the start and end times may be null.
 */
namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CreateClientMeetingRequest
    {
        public Guid ClientId { get; set; }
        public DateTime? EndTime { get; set; }
        public bool IsIndependent { get; set; }
        public string Notes { get; set; }
        public DateTime? StartTime { get; set; }
    }
}
