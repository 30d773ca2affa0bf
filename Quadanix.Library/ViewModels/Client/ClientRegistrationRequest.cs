/*
 * Client sign-up input: email and first and last name are non-nullable, while middle name and
 * password may be null.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class ClientRegistrationRequest
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string? MiddleName { get; set; }
        public string? Password { get; set; }
    }
}
