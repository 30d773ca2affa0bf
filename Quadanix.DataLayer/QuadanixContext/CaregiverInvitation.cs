/*
 * Stores an invitation code for a caregiver, optionally tied to an agency, with an optional expiry
 * and creation stamps.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CaregiverInvitation
{
    public Guid Id { get; set; }

    public Guid CaregiversId { get; set; }

    /// <summary>
    /// Nullable, so Agency may be null, while the Caregivers link is required.
    /// </summary>
    public Guid? AgencyId { get; set; }

    public string InvitationCode { get; set; } = null!;

    public DateTime? ExpirationDate { get; set; }

    public Guid? CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    public virtual Agency? Agency { get; set; }

    public virtual Caregiver Caregivers { get; set; } = null!;
}
