/*
 * Stores a code for an admin user with a type byte and a required expiry, tied to the user through
 * Userid.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class AdminUserVerificationCode
{
    public Guid Id { get; set; }

    public Guid Userid { get; set; }

    public string Verificationcode { get; set; } = null!;

    public byte Verificationcodetype { get; set; }

    public DateTime Expirationdate { get; set; }

    public virtual AdminUser User { get; set; } = null!;
}
