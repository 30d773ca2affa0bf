/*
 * Extends UpdateAdminAgencyViewModel with the Guid of the user making the update.
 */
namespace Quadanix.Library.ViewModels.Agency
{
    public class UpdateAdminAgencyModel : UpdateAdminAgencyViewModel
    {
        public Guid UpdatedBy { get; set; }
    }
}
