/*
 * Extends AddAgencyUserViewModel with the owning agency's Guid and the creator's Guid.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class AddAgencyUserModel : AddAgencyUserViewModel
    {
        public Guid AgencyId { get; set; }

        public Guid CreatedBy { get; set; }
    }
}
