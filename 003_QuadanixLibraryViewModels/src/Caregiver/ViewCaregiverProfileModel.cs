using Quadanix.Library.ViewModels.Client;

namespace Quadanix.Library.ViewModels.Caregiver
{
    /// <summary>
    /// Row model of sp_GetCaregiverProfileDetailsById: property names are the procedure's column names.
    /// </summary>
    public class ViewCaregiverProfileModel
    {
        public string AgesWorked { get; set; }
        public List<CaregiverDocuments> DocumentsList { get; set; }
    }
}
