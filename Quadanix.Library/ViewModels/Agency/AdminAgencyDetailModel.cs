/*
 * Adds the agency's Guid and country name to the AdminAgencyViewModel fields.
 */
namespace Quadanix.Library.ViewModels.Agency
{
    public class AdminAgencyDetailModel : AdminAgencyViewModel
    {
        public Guid Id { get; set; }

        public string CountryName { get; set; }
    }
}
