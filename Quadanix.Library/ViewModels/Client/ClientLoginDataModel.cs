/*
 * Holds a client's account and profile data for login, including the stored password and flags for
 * verification, invitation, client type and subscription. It also holds a list of agency lead
 * status codes.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Client
{
    public class ClientLoginDataModel 
    {
        public Guid Id { get; set; }
        public string? UniqueId { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Email { get; set; }
        public string? Password { get; set; }
        public bool Isemailverified { get; set; }
        public int? Age { get; set; }
        /// <summary>
        /// Gender and Status are nullable byte codes whose meanings are not defined here.
        /// </summary>
        public byte? Gender { get; set; }
        public byte? Status { get; set; }
        public string? Address { get; set; }
        public string? City { get; set; }
        public int? StateId { get; set; }
        public int? CountryId { get; set; }
        public string? PostalCode { get; set; }
        public string? ProfilePhotoPath { get; set; }
        public bool HasInvitationAccepted { get; set; }
        public bool? IsIndependentClient { get; set; }
        public bool? IsAssociatedClient { get; set; }
        public bool IsSubscriptionActive { get; set; } = false;


		#region Agency leadstatus
		/// <summary>
		/// Starts as an empty list, so callers can add to it or enumerate it without a null check.
		/// </summary>
		public List<int> AgencyLeadStatusList { get; set; } = new List<int>();
        #endregion Agency leadstatus
    }
}
