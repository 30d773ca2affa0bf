/*
 * Describes one caregiver row for a list: identifiers, contact details, status and approval
 * values, their reasons and a paired-client count.
 */
namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    public class CaregiverListModel
    {
        /// <summary>
        /// Id and CaregiverId are separate Guids, so the row's own key need not match the
        /// caregiver's.
        /// </summary>
        public Guid Id { get; set; }

        public Guid CaregiverId { get; set; }

        public string UniqueId { get; set; }

        public string CaregiverName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        /// <summary>
        /// Status is a non-nullable byte, while ApprovalStatus may be null.
        /// </summary>
        public byte Status { get; set; }

        public byte? ApprovalStatus { get; set; }

        public int TotalPairedClient { get; set; }

        public string? StatusReason { get; set; }

        public string? ApprovalReason { get; set; }
    }
}
