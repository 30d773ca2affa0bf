/*
 * Joins a caregiver to an agency with separate approval and status bytes, each paired with a
 * free-text reason, plus create and update stamps.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CaregiversAssociatedAgency
{
    public Guid Id { get; set; }

    /// <summary>
    /// Both ids are nullable, so either navigation may be null on a loaded row.
    /// </summary>
    public Guid? CaregiversId { get; set; }

    public Guid? AgencyId { get; set; }

    public byte? ApprovalStatus { get; set; }

    public string? ApprovalReason { get; set; }

    public byte? Status { get; set; }

    public string? StatusReason { get; set; }

    public Guid? CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public virtual Agency? Agency { get; set; }

    public virtual Caregiver? Caregivers { get; set; }
}
