/*
 * Agency staff row tied to one Agency by AgencyId and one AgencyRole by RoleId. It has an
 * IsAgencyAdmin flag, invitation status and expiry, and audit columns. Its verification codes link
 * back through Userid, as QuadanixContext configures. Name, email and phone are raw bytes, so they
 * cannot be compared as plain strings.
 */
namespace Quadanix.DataLayer.QuadanixContext;

/// <summary>
/// A staff member of an agency. Names, email and phone are encrypted with the database's symmetric key.
/// </summary>
public class AgencyUser
{
    public Guid Id { get; set; }

    public Guid AgencyId { get; set; }

    public byte[]? FirstName { get; set; }

    public byte[]? LastName { get; set; }

    public byte[]? Email { get; set; }

    public byte[]? Phone { get; set; }

    public string? Password { get; set; }

    public int RoleId { get; set; }

    public string? ProfileImagePath { get; set; }

    public bool IsAgencyAdmin { get; set; }

    public byte Status { get; set; }

    public byte InvitationStatus { get; set; }

    public DateTime InvitationExpiryDate { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public virtual Agency Agency { get; set; } = null!;

    public virtual AgencyRole Role { get; set; } = null!;

    public virtual ICollection<AgencyUserVerificationCode> AgencyUserVerificationCodes { get; set; } = new List<AgencyUserVerificationCode>();
}
