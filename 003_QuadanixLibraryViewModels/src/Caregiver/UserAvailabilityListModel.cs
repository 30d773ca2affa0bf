namespace Quadanix.Library.ViewModels.Caregiver
{
    /// <summary>
    /// Row model of sp_GetAgencyCaregiverById.Tables[3]: property names are the procedure's column names.
    /// </summary>
    public class UserAvailabilityListModel
    {
        public int ProfileType { get; set; }
    }
}
