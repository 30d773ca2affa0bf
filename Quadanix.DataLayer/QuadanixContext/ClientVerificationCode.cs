/*
 * Stores a code issued for a client with an optional expiry and an optional type; a client can
 * hold several of them through ClientVerificationCodes.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class ClientVerificationCode
{
    public Guid Id { get; set; }

    public Guid ClientId { get; set; }

    public string VerificationCode { get; set; }

    public DateTime? ExpirationDate { get; set; }

    public byte? VerificationCodeType { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    public virtual Client Client { get; set; }
}
