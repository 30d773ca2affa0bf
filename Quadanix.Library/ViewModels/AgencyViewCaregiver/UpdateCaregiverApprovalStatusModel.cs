/*
 * Sets an approval status by Guid with an optional reason. The status is an int in this model.
 */
namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    public class UpdateCaregiverApprovalStatusModel
    {
        public Guid Id { get; set; }

        public int ApprovalStatus { get; set; }

        public string? ApprovalReason { get; set; }
    }
}
