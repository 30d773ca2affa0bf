/*
 * Extends AdminAgencyViewModel with the Guid of the user creating the agency.
 */
namespace Quadanix.Library.ViewModels.Agency
{
    public class AddAdminAgencyModel : AdminAgencyViewModel
    {
        public Guid CreatedBy { get; set; }
    }
}
