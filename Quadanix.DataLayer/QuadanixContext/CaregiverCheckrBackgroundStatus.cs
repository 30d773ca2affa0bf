/*
 * Tracks a background check for a caregiver: a reference id, current and parent status bytes, and
 * invitation expiry, expected, completed and suspended dates.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CaregiverCheckrBackgroundStatus
{
    public Guid Id { get; set; }

    /// <summary>
    /// Nullable, so the Caregiver navigation may be null.
    /// </summary>
    public Guid? CaregiverId { get; set; }

    public byte? Status { get; set; }

    public DateTime? CreatedOn { get; set; }

    public string? ReferenceId { get; set; }

    public byte? ParentCheckrStatus { get; set; }

    public DateTime? InvitationExpiryDate { get; set; }

    public DateTime? ExpectedDate { get; set; }

    public DateTime? CompletedDate { get; set; }

    public DateTime? SuspendedDate { get; set; }

    public virtual Caregiver? Caregiver { get; set; }
}
