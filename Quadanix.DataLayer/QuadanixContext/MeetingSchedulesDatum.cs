namespace Quadanix.DataLayer.QuadanixContext;

/// <summary>
/// One scheduled day of a meeting, with its check-in and check-out.
/// </summary>
public class MeetingSchedulesDatum
{
    public Guid Id { get; set; }

    public Guid MeetingId { get; set; }

    public DateTime DateOfSchedule { get; set; }

    public DateTime? CheckIn { get; set; }

    public DateTime? CheckOut { get; set; }

    public double? Latitude { get; set; }

    public double? Longitude { get; set; }

    public byte MeetingStatus { get; set; }
}
