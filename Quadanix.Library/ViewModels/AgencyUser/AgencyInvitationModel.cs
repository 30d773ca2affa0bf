/*
 * Holds a Guid and a flag that marks super admin status for an invitation.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class AgencyInvitationModel
    {
        public bool IsSuperAdmin { get; set; }

        public Guid Id { get; set; }
    }
}
