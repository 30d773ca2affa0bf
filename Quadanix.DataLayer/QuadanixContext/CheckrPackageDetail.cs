/*
 * Describes a package with PackageName, Price, Status, StripeProductId, StripePriceId and
 * CheckrPackageName, all nullable except Id.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CheckrPackageDetail
{
    public Guid Id { get; set; }

    public string? PackageName { get; set; }

    public decimal? Price { get; set; }

    public string? StripeProductId { get; set; }

    public byte? Status { get; set; }

    public string? StripePriceId { get; set; }

    public string? CheckrPackageName { get; set; }
}
