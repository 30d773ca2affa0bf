/*
 * Stores a caregiver payment record: total price, a payment link, payment and record status bytes
 * and creation time, all nullable except Id.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CaregiverStripePaymentDetail
{
    public Guid Id { get; set; }

    public Guid? CaregiverId { get; set; }

    public decimal? TotalPrice { get; set; }

    public string? PaymentLink { get; set; }

    public byte? PaymentStatus { get; set; }

    public byte? Status { get; set; }

    public DateTime? CreatedOn { get; set; }
}
