namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    /// <summary>
    /// Row model of sp_SearchCaregiversByEmail.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class SearchCaregiverByEmailViewModel
    {
        public Guid CaregiverId { get; set; }
        public string? UniqueId { get; set; }
        public string? CaregiverName { get; set; }
        public string? Email { get; set; }
    }
}
