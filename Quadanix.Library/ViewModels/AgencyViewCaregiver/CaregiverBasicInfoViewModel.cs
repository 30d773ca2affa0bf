namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    /// <summary>
    /// Row model of sp_GetCaregiverByUniqueId.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class CaregiverBasicInfoViewModel
    {
        public Guid CaregiverId { get; set; }
        public string? UniqueId { get; set; }
        public string? CaregiverName { get; set; }
        public string? Email { get; set; }
        public string? ProfilePhoto { get; set; }
    }
}
