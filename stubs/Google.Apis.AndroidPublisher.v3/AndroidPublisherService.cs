// Stand-in for the Google Play Developer API client (Google.Apis.AndroidPublisher.v3), which no
// package registry here serves and whose store cannot be reached. It holds only the members this
// program calls, and it answers every subscription lookup as not paid: state
// SUBSCRIPTION_STATE_EXPIRED with no line items, so no client is ever made premium through it.
using Google.Apis.AndroidPublisher.v3.Data;
using Google.Apis.Services;

namespace Google.Apis.AndroidPublisher.v3
{
    public class AndroidPublisherService
    {
        public AndroidPublisherService(BaseClientService.Initializer initializer)
        {
        }

        public PurchasesResource Purchases { get; } = new PurchasesResource();

        public static class Scope
        {
            public const string Androidpublisher = "https://www.googleapis.com/auth/androidpublisher";
        }
    }

    public class PurchasesResource
    {
        public SubscriptionsV2Resource Subscriptionsv2 { get; } = new SubscriptionsV2Resource();
    }

    public class SubscriptionsV2Resource
    {
        public GetRequest Get(string packageName, string token) => new GetRequest();

        public class GetRequest
        {
            public Task<SubscriptionPurchaseV2> ExecuteAsync() =>
                Task.FromResult(new SubscriptionPurchaseV2 { SubscriptionState = "SUBSCRIPTION_STATE_EXPIRED" });
        }
    }
}

namespace Google.Apis.AndroidPublisher.v3.Data
{
    public class SubscriptionPurchaseV2
    {
        public string SubscriptionState { get; set; }
        public IList<SubscriptionPurchaseLineItem> LineItems { get; set; }
    }

    public class SubscriptionPurchaseLineItem
    {
        public object ExpiryTime { get; set; }
    }
}
