/*
 * Keeps one subscription purchase for a client. Store-side identifiers and states are strings, the
 * start, expiry and cancel dates are optional, and the price is PlanAmount together with
 * PlanCurrencyCode.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class ClientPlanDetail
{
    public Guid Id { get; set; }

    public Guid ClientId { get; set; }

    public string PurchaseToken { get; set; }

    public string LatestOrderId { get; set; }

    public string ProductId { get; set; }

    public string SubscriptionState { get; set; }

    public string AcknowledgementState { get; set; }

    public DateTime? StartDate { get; set; }

    public DateTime? ExpiryDate { get; set; }

    public DateTime? CancelDate { get; set; }

    public bool? IsAutoPay { get; set; }

    public string PlanCurrencyCode { get; set; }

    public decimal? PlanAmount { get; set; }

    /// <summary>
    /// A required byte code held apart from the text SubscriptionState; CreatedOn is also required
    /// here, unlike on most sibling types.
    /// </summary>
    public byte Status { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public byte? DeviceType { get; set; }

    public virtual Client Client { get; set; }
}
