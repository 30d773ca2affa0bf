/*
 * Joins one client to one agency through required ClientId and AgencyId, and tracks two separate
 * byte codes, each with its own text reason: ApprovalStatus with ApprovalReason, and Status with
 * StatusReason.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class ClientAssociatedAgency
{
    public Guid Id { get; set; }

    public Guid ClientId { get; set; }

    public Guid AgencyId { get; set; }

    public byte? ApprovalStatus { get; set; }

    public string ApprovalReason { get; set; }

    public byte? Status { get; set; }

    public string StatusReason { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public virtual Agency Agency { get; set; }

    public virtual Client Client { get; set; }
}
