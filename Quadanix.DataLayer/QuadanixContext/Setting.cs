/*
 * Holds one row of application configuration: server and mail credentials and sender, a storage
 * access key and folder names, CDN and app URLs, invitation and set-password links with their
 * expiry values, key and certificate names, and payment redirect URLs. Every field except Id is
 * nullable, so each reader must handle a missing value.
 */
namespace Quadanix.DataLayer.QuadanixContext;

public partial class Setting
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Server { get; set; }

    public string? SmtpUsername { get; set; }

    public string? SmtpPassword { get; set; }

    /// <summary>
    /// SmtpPort is an int? rather than a string like the other mail fields, so null means no port
    /// is stored.
    /// </summary>
    public int? SmtpPort { get; set; }

    public string? SmtpFromemail { get; set; }

    public string? SmtpFromname { get; set; }

    public string? Azureaccesskey { get; set; }

    public string? Cdnurl { get; set; }

    public string? CaregiverDocumentFolderName { get; set; }

    public string? CaregiverProfilePicForlderName { get; set; }

    public string? ClientProfilePicFolderName { get; set; }

    public int? CodeExpiryMinutes { get; set; }

    public int? AgencyUserInvitationExpiryHours { get; set; }

    public string? AgencyUserInvitationLink { get; set; }

    public int? AdminUserInvitationExpiryHours { get; set; }

    public string? AdminUserInvitationLink { get; set; }

    public int? ClientInvitationExpiryHours { get; set; }

    public string? ClientInvitationLink { get; set; }

    public string? SupportTicketFolderName { get; set; }

    public string? AdminUserSetPasswordLink { get; set; }

    /// <summary>
    /// This single expiry value sits beside both set-password links, while each invitation link has
    /// its own expiry field.
    /// </summary>
    public int? SetPasswordLinkExpiryHours { get; set; }

    public string? AgencyUserSetPasswordLink { get; set; }

    public string? SymmetricKeyName { get; set; }

    public string? EncryptionCertificateName { get; set; }

    public string? Appurl { get; set; }

    public string? StripePaymentSuccessUrl { get; set; }

    public string? StripePaymentfailUrl { get; set; }
}
