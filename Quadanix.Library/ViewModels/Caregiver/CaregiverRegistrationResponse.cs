/*
 * Returned after caregiver registration: the new Id with the email and the first and last names.
 */
namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverRegistrationResponse
    {
        public string? Email { get; set; }
        public string FirstName { get; set; }
        public Guid Id { get; set; }
        public string LastName { get; set; }
    }
}
