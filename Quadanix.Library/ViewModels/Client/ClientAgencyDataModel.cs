/*
 * Carries a client's agency name, its approval status and a message about that association; all
 * three are nullable.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Client
{
    public class ClientAgencyDataModel
    {
        public string? AgencyName { get; set; }
        public byte? ApprovalStatus { get; set; }
        public string? AgencyAssociationStatusMsg { get; set; }
    }
}
