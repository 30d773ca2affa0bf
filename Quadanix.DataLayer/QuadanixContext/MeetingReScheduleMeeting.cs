namespace Quadanix.DataLayer.QuadanixContext;

/// <summary>
/// A proposed new time for a meeting, waiting for the other side's approval.
/// </summary>
public class MeetingReScheduleMeeting
{
    public Guid Id { get; set; }

    public Guid MeetingId { get; set; }

    public DateTime? SchedulingDateTime { get; set; }

    public string? Note { get; set; }

    public byte ApprovedStatus { get; set; }

    public int DateStatus { get; set; }

    public bool IsClientReschedule { get; set; }

    public Guid RescheduleByCaregiver { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }
}
