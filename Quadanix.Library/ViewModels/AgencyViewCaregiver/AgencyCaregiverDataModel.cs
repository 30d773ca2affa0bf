/*
 * Pairs a total with caregiver list rows. The list starts empty rather than null.
 */
namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    public class AgencyCaregiverDataModel
    {
        public int Total { get; set; }

        public List<CaregiverListModel> AgencyCaregiverList { get; set; } = new List<CaregiverListModel> { };
    }
}
