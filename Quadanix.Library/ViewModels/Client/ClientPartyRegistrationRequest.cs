/*
 * Adds a responsible party for a client: email, full name and phone, with an optional
 * relationship.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class ClientPartyRegistrationRequest
    {
        public string Email { get; set; }
        public string FullName { get; set; }
        public string Phone { get; set; }
        public string? Relationship { get; set; }
    }
}
