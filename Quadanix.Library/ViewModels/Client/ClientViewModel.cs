/*
 * Client identity with a Token and account-state flags: email verified, profile updated,
 * subscription active and app access. IsIndependentClient is nullable, and
 * AgencyAssociationStatusMsg holds a message text.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class ClientViewModel
    {
        public int? Age { get; set; }
        public string? AgencyAssociationStatusMsg { get; set; }
        public string? Email { get; set; }
        public string? FirstName { get; set; }
        public byte? Gender { get; set; }
        public bool HasAppAccess { get; set; }
        public Guid Id { get; set; }
        public bool IsEmailVerified { get; set; }
        public bool? IsIndependentClient { get; set; }
        public bool IsProfileUpdated { get; set; }
        public bool IsSubscriptionActive { get; set; }
        public string? LastName { get; set; }
        public string? MiddleName { get; set; }
        public string? ProfileImagePath { get; set; }
        public string Token { get; set; }
        public string? UniqueId { get; set; }
    }
}
