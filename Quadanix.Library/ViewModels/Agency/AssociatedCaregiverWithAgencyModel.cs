/*
 * Declares no properties, so instances of it carry no data.
 */
namespace Quadanix.Library.ViewModels.Agency
{
    public class AssociatedCaregiverWithAgencyModel
    {
    }
}
