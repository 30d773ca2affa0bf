/*
 * Groups three subscription models. The first is a plan summary with status, autopay flag and
 * dates for display. The second is the result of a subscription status lookup. The third holds the
 * settings that lookup needs: issuer, key and bundle ids, environment, token lifetime and
 * endpoints.
 */
using Quadanix.Library.ViewModels.ClientSubscriptionPlan;
using Quadanix.Library.ViewModels.Common;
using System;

namespace Quadanix.Library.ViewModels.Client
{
    public class ClientSubscriptionPlanViewModel
    {
        public string? PlanName { get; set; }
        public string? ActiveStatus { get; set; }
        public bool? IsAutoPay { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public bool? IsExpired { get; set; }
        public string? SubscriptionMessage { get; set; }
    }
    public class AppleSubscriptionResponse
    {
        public bool IsActive { get; set; }
        public int Status { get; set; }
        public string? ProductId { get; set; }
        public DateTime? ExpiryDate { get; set; }
    }

    public class AppleSubscriptionSettings
    {
        public string IssuerId { get; set; }
        public string KeyId { get; set; }
        public string BundleId { get; set; }
        public string? PrivateKeyPath { get; set; }
        public string Environment { get; set; }
        /// <summary>
        /// TokenExpirationMinutes is a count of minutes with no default, so it is 0 unless
        /// configured.
        /// </summary>
        public int TokenExpirationMinutes { get; set; }
        public string BaseUrl { get; set; }
        public string SubscriptionPlanEndPoint { get; set; }
    }
}
