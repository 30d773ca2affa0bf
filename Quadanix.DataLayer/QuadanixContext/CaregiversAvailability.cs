/*
 * Describes a caregiver's availability on one day byte, with a required start and end time. It
 * adds optional day and time ranges and matching Dst-prefixed ranges, each made of start and end
 * day bytes and start and end times.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CaregiversAvailability
{
    public Guid Id { get; set; }

    public Guid CaregiverId { get; set; }

    public byte Day { get; set; }

    /// <summary>
    /// TimeOnly holds only a time of day, with no date or offset; the nullable groups below pair
    /// each time with its own day byte.
    /// </summary>
    public TimeOnly StartTime { get; set; }

    public TimeOnly EndTime { get; set; }

    public byte? DayStartDay { get; set; }

    public byte? DayEndDay { get; set; }

    public TimeOnly? DayStartTime { get; set; }

    public TimeOnly? DayEndTime { get; set; }

    public byte? TimeStartDay { get; set; }

    public byte? TimeEndDay { get; set; }

    public TimeOnly? TimeStartTime { get; set; }

    public TimeOnly? TimeEndTime { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    /// <summary>
    /// Optional byte stored with each availability row, beside the caregiver and audit fields.
    /// </summary>
    public byte? ProfileType { get; set; }

    public byte? DstdayStartDay { get; set; }

    public byte? DstdayEndDay { get; set; }

    public TimeOnly? DstdayStartTime { get; set; }

    public TimeOnly? DstdayEndTime { get; set; }

    public byte? DsttimeStartDay { get; set; }

    public byte? DsttimeEndDay { get; set; }

    public TimeOnly? DsttimeStartTime { get; set; }

    public TimeOnly? DsttimeEndTime { get; set; }

    public virtual Caregiver Caregiver { get; set; } = null!;
}
