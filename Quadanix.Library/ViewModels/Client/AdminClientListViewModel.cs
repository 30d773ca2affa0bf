/*
 * Shapes one page of clients for an admin listing. AdminClientListViewModel holds one client's
 * contact details, status, agency and invitation fields. AdminClientDataModel pairs a list of
 * these rows with a total count.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Client
{
    public class AdminClientListViewModel
    {
        public Guid ClientId { get; set; }
        public string? UniqueId { get; set; }
        public string ClientName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public byte Status { get; set; }
        public string AgencyName { get; set; }
        public string? AssociatedAgencyStatusReason { get; set; }
        /// <summary>
        /// Nullable, so a row can have no agency at all.
        /// </summary>
        public Guid? AgencyId { get; set; }
        public string ProfileType { get; set; }
        public bool IsInvitationExpired { get; set; }
        public bool IsInvitationAccepted { get; set; }
        public string SubscriptionStatus { get; set; }
    }

    public class AdminClientDataModel
    {
        public int Total { get; set; }
        /// <summary>
        /// Starts as an empty list, so rows can be added without a null check. Nothing ties Total
        /// to the list's length; it is set on its own.
        /// </summary>
        public List<AdminClientListViewModel> ClientList { get; set; } = new List<AdminClientListViewModel>();
    }
}
