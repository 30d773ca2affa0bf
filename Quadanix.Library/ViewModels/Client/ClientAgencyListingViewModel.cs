namespace Quadanix.Library.ViewModels.Client
{
    /// <summary>
    /// Row model of sp_GetAllAgencyListingforClient.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class ClientAgencyListingViewModel
    {
        public Guid AgencyId { get; set; }
        public string? AgencyName { get; set; }
        public string? City { get; set; }
        public string? Address { get; set; }
        public string? Phone { get; set; }
        public int? ApprovalStatus { get; set; }
    }
}
