/*
 * Identifies one client paired with a caregiver by Guid, name, email and UniqueId.
 */
namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    public class CaregiverPairedClientViewModel
    {
        public Guid ClientId { get; set; }

        public string ClientName { get; set; }

        public string Email { get; set; }

        public string UniqueId { get; set; }
    }
}
