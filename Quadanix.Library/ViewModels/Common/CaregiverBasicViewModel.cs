/*
 * Caregiver account row with names, email, a nullable password value, a verification flag, and
 * status and open-to-work codes. It carries both Id and CaregiverId, and both CaregiverName and
 * CaregiverFullName.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class CaregiverBasicViewModel
    {
        public string? CaregiverContact { get; set; }
        public string CaregiverFullName { get; set; }
        public Guid CaregiverId { get; set; }
        public string CaregiverLogo { get; set; }
        public string? CaregiverName { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public Guid Id { get; set; }
        public bool Isemailverified { get; set; }
        public string LastName { get; set; }
        public string? MiddleName { get; set; }
        public string? Password { get; set; }
        public byte ProfileOpenToWorkStatus { get; set; }
        public int Status { get; set; }
        public string? UniqueId { get; set; }
    }
}
