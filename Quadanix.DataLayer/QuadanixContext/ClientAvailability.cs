/*
 * Stores one availability slot for a client. Day, StartTime and EndTime are required, while four
 * optional groups prefixed Day, Time, Dstday and Dsttime each carry their own start day, end day,
 * start time and end time.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class ClientAvailability
{
    public Guid Id { get; set; }

    public Guid ClientId { get; set; }

    public byte Day { get; set; }

    /// <summary>
    /// TimeOnly holds no date, so the times alone can't tell a slot that runs past midnight from an
    /// inverted one; this type sets no order between them.
    /// </summary>
    public TimeOnly StartTime { get; set; }

    public TimeOnly EndTime { get; set; }

    public byte? ProfileType { get; set; }

    public byte? DayStartDay { get; set; }

    public byte? DayEndDay { get; set; }

    public TimeOnly? DayStartTime { get; set; }

    public TimeOnly? DayEndTime { get; set; }

    public byte? TimeStartDay { get; set; }

    public byte? TimeEndDay { get; set; }

    public TimeOnly? TimeStartTime { get; set; }

    public TimeOnly? TimeEndTime { get; set; }

    public byte? DstdayStartDay { get; set; }

    public byte? DstdayEndDay { get; set; }

    public TimeOnly? DstdayStartTime { get; set; }

    public TimeOnly? DstdayEndTime { get; set; }

    public byte? DsttimeStartDay { get; set; }

    public byte? DsttimeEndDay { get; set; }

    public TimeOnly? DsttimeStartTime { get; set; }

    public TimeOnly? DsttimeEndTime { get; set; }

    public virtual Client Client { get; set; }
}
