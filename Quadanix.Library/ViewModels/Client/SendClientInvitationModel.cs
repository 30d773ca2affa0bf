/*
 * Carries the agency, the target email and the creator for a client invitation.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class SendClientInvitationModel
    {
        public Guid AgencyId { get; set; }
        public string? Email { get; set; }
        public Guid Createdby { get; set; }
    }
}
