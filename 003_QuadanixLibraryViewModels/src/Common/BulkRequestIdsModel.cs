namespace Quadanix.Library.ViewModels.Common
{
    public class BulkRequestIdsModel
    {
        public string? NotificationIds { get; set; }
        public Guid UserId { get; set; }
    }
}
