/*
 * Identifies one agency lead by Guid and gives the new byte lead status for it.
 */
namespace Quadanix.Library.ViewModels.Agency
{
    public class UpdateAgencyLeadStatusModel
    {
        public Guid Id { get; set; }

        public byte LeadStatus { get; set; }
    }
}
