namespace Quadanix.Library.ViewModels.Caregiver
{
    /// <summary>
    /// Row model of sp_GetAgencyCaregiverById.Tables[3]: property names are the procedure's column names.
    /// </summary>
    public class UserAvailabilityListModel
    {
        public Guid Id { get; set; }
        public int Day { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        public int ProfileType { get; set; }
    }
}
