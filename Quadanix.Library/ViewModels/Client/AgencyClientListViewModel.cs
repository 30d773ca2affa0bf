namespace Quadanix.Library.ViewModels.Client
{
    /// <summary>
    /// Row model of sp_GetAgencyAllClientList: property names are the procedure's column names.
    /// </summary>
    public class AgencyClientListViewModel
    {
        public Guid Id { get; set; }
        public Guid ClientAssociatedId { get; set; }
        public string? UniqueId { get; set; }
        public string? ClientName { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public byte? Status { get; set; }
        public byte? InvitationStatus { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
