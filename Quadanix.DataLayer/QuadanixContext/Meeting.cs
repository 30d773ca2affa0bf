/*
 * Holds one meeting row that ties a client to a caregiver and, when AgencyId is set, to an agency,
 * with byte status codes, audit stamps, times and a free-text note. Each Guid id pairs with its
 * object property, and MeetingsNotes gathers the MeetingsNote rows that point back through
 * MeetingId.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class Meeting
{
    public Guid Id { get; set; }

    public Guid ClientId { get; set; }

    public Guid CaregiverId { get; set; }

    public Guid? AgencyId { get; set; }

    public byte MeetingStatus { get; set; }

    public DateTime CreatedOn { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public TimeOnly? ClockIn { get; set; }

    public TimeOnly? ClockOut { get; set; }

    public DateTime? StartDateTime { get; set; }

    public DateTime? EndDateTime { get; set; }

    public string? Note { get; set; }

    public byte? ScheduleJobStatus { get; set; }

    public bool? IsIndependent { get; set; }

    public virtual Agency? Agency { get; set; }

    /// <summary>
    /// The null! initializer only quiets the nullable warning; the value stays null until it is
    /// assigned or loaded.
    /// </summary>
    public virtual Caregiver Caregiver { get; set; } = null!;

    public virtual Client Client { get; set; } = null!;

    public virtual ICollection<MeetingsNote> MeetingsNotes { get; set; } = new List<MeetingsNote>();
}
