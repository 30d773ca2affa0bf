/*
 * Returned after client registration: the new Id with a nullable email and first and last names.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class ClientRegistrationResponse
    {
        public string? Email { get; set; }
        public string? FirstName { get; set; }
        public Guid Id { get; set; }
        public string? LastName { get; set; }
    }
}
