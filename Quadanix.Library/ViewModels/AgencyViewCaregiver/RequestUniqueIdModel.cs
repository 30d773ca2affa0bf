/*
 * Carries a single UniqueId string with no validation attribute.
 */
namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    public class RequestUniqueIdModel
    {
        public string UniqueId { get; set; }
    }
}
