/*
 * Holds a caregiver verification code, its type byte and expiry; unlike the admin and agency code
 * tables, every field except Id is nullable.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CaregiverVerificationCode
{
    public Guid Id { get; set; }

    public Guid? CaregiverId { get; set; }

    public string? Verificationcode { get; set; }

    public byte? Verificationcodetype { get; set; }

    public DateTime? Expirationdate { get; set; }

    public virtual Caregiver? Caregiver { get; set; }
}
