/*
 * Carries the client, agency and creator identifiers used to link a client with an agency.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class AddClientAssociateWithAgencyModel
    {
        public Guid ClientId { get; set; }
        public Guid AgencyId { get; set; }
        public Guid Createdby { get; set; }
    }
}
