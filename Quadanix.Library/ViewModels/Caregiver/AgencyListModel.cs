namespace Quadanix.Library.ViewModels.Caregiver
{
    /// <summary>
    /// Row model of sp_GetAllAgencyListForCaregiver.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class AgencyListModel
    {
        public Guid AgencyId { get; set; }
        public string? AgencyName { get; set; }
        public string? City { get; set; }
    }
}
