/*
 * Holds one admin list row for a caregiver and the agency links shown with it. Its nullable dates
 * mark background-check and invitation milestones such as invitation sent, expiry, submission,
 * completion, suspension and failure; any that have not happened stay null. CandidateId and
 * CheckrStatus carry the check provider's references as plain strings.
 */
using Quadanix.Library.ViewModels.Client;
using System;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class AdminCaregiverViewModel
    {
        public Guid Id { get; set; }
        public string CaregiverName { get; set; } = null;
        public string UniqueId { get; set; } = null;
        public string Phone { get; set; } = null;
        public string Email { get; set; } = null;
        /// <summary>
        /// Status code as a byte, 0 when unset; its meaning lives outside this class.
        /// </summary>
        public byte CaregiverStatus { get; set; } = 0;
        public string ProfileType { get; set; } = null;
        public string CheckrStatus { get; set; } = null;
        public DateTime? CompletedDate { get; set; } = null;
        public DateTime? PaymentCompletedDate { get; set; } = null;
        public DateTime? InvitationSentDate { get; set; } = null;
        public DateTime? InvitationExpiryDate { get; set; } = null;
        public DateTime? SubmittedDate { get; set; } = null;
        public DateTime? ExpectedDate { get; set; } = null;
        public DateTime? SuspendedDate { get; set; } = null;
        public string CandidateId { get; set; } = null;
        public DateTime? FailedDate { get; set; } = null;
        /// <summary>
        /// Starts as an empty list, so a caregiver with no agencies serializes as [] rather than
        /// null.
        /// </summary>
        public List<AssociatedAgencyList> AssociatedAgencyLists { get; set; } = new List<AssociatedAgencyList>();

    }
    /// <summary>
    /// Links one caregiver to one agency by both ids, with a byte status and an optional reason
    /// text.
    /// </summary>
    public class AssociatedAgencyList
    {
        public Guid CaregiversId { get; set; }
        public Guid AgencyId { get; set; }
        public string AgencyName { get; set; }
        public byte Status { get; set; } = 0;
        public string StatusReason { get; set; } = null;
    }
}
