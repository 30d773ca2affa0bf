/*
 * Caregiver sign-up input: first and last name are non-nullable, while email, middle name and
 * password may be null.
 */
namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverRegistrationRequest
    {
        public string? Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string? MiddleName { get; set; }
        public string? Password { get; set; }
    }
}
