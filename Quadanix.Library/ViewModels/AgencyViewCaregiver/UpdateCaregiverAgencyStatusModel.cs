/*
 * Sets a new byte status for a record given by Guid, with optional reason text.
 */
namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    public class UpdateCaregiverAgencyStatusModel
    {
        public Guid Id { get; set; }

        public byte Status { get; set; }

        public string? StatusReason { get; set; }
    
    }
}
