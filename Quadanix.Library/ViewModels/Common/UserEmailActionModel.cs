/*
 * Carries the values an email about a user can draw on: identity, full name, address, agency,
 * optional password and status. It also carries the invitation link and code, the user type and a
 * flag for a new agency.
 */
using Quadanix.Library.Enumeration;

namespace Quadanix.Library.ViewModels.Common
{
    /// <summary>
    /// Model for email confirmation parameters
    /// </summary>
    public class UserEmailActionModel
    {
        public Guid UserId { get; set; }
        public string? FullName { get; set; }
        public string? Email { get; set; }
        public string? AgencyName { get; set; }
        public string? Password { get; set; } = null;
        public Enums.Status Status { get; set; }
        public string? InvitationLink { get; set; }
        public string? InvitationCode { get; set; }
        public byte UserType { get; set; }
        public bool ForNewAgency { get; set; }
    }

}
