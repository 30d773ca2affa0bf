namespace Quadanix.Library.ViewModels.Client
{
    /// <summary>
    /// Row model of USP_GetClientPartyList: property names are the procedure's column names.
    /// </summary>
    public class ClientResponsiblePartyListModel
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? Relationship { get; set; }
    }
}
