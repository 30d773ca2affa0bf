/*
 * Adds no members, so it carries exactly the fields of CaregiverProfileBaseViewModel.
 */
namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverProfileUpdateViewModel: CaregiverProfileBaseViewModel
    {
    }
}
