/*
 * Holds a check record for a caregiver: candidate and reference ids, current and parent integer
 * status codes, and optional invitation-expiry, expected, completed and suspended dates.
 */
using System;

namespace Quadanix.Library.ViewModels.Stripe
{
    public class checkrStatusModel
    {
        public string CandidateId { get; set; }
        public Guid? CaregiverId { get; set; }
        public int CheckrStatus { get; set; }
        public int ParentCheckrStatus { get; set; }
        public string ReferenceId { get; set; }
        public DateTime? InvitationExpiryDate { get; set; }
        public DateTime? ExpectedDate { get; set; }
        public DateTime? CompletedDate { get; set; }
        public DateTime? SuspendedDate { get; set; }
    }
}
