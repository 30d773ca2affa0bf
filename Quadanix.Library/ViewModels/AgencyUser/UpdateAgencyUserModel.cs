/*
 * Extends UpdateAgencyUserViewModel with the Guid of the updating user.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class UpdateAgencyUserModel : UpdateAgencyUserViewModel
    {
        public Guid UpdatedBy { get; set; }
    }
}
