/*
 * Describes a subscription plan by name, byte type code and decimal fee; CreatedBy is required
 * while CreatedOn may be null.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class SubscriptionPlan
{
    public Guid Id { get; set; }

    public string? PlanName { get; set; }

    public byte? PlanType { get; set; }

    public decimal? Fee { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }
}
