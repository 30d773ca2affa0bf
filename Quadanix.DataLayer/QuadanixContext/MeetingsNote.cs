/*
 * Stores one note text for a Meeting through MeetingId. IsCaregiverNotes and IsClientNotes are
 * separate booleans, so both or neither may be true.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class MeetingsNote
{
    public Guid Id { get; set; }

    public Guid MeetingId { get; set; }

    public string? Notes { get; set; }

    public bool IsCaregiverNotes { get; set; }

    public bool IsClientNotes { get; set; }

    public DateTime CreatedOn { get; set; }

    public Guid CreatedBy { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public virtual Meeting Meeting { get; set; } = null!;
}
