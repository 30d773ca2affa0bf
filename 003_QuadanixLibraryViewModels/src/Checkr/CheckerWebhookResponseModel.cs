namespace Quadanix.Library.ViewModels.Checkr
{
    public class CheckerWebhookResponseModel
    {
        public string? data { get; set; }
        public string? type { get; set; }
    }
}
