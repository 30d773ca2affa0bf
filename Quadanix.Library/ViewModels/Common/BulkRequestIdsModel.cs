/*
 * A user's list of notification ids, starting empty rather than null.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class BulkRequestIdsModel
    {
        public List<Guid> NotificationIds { get; set; } = new();
        public Guid UserId { get; set; }
    }
}
