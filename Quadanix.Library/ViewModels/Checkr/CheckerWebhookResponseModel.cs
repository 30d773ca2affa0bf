/*
 * Webhook body: an event type string and its EventData payload, both nullable.
 */
namespace Quadanix.Library.ViewModels.Checkr
{
    public class CheckerWebhookResponseModel
    {
        public EventData? data { get; set; }
        public string? type { get; set; }
    }
}
