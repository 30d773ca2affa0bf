/*
 * Declares notification listing, marking read, bulk deletion and delete-all, matching four of
 * INotificationRepository's members; AddNotification and SendNotification have no counterpart
 * here.
 */
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Interface.Services.NotificationService
{
    public interface INotificationService
    {
        Task<ResponseViewModel> DeleteAllNotification(Guid userId);
        Task<ResponseViewModel> DeleteNotification(BulkRequestIdsModel request);
        Task<ResponseViewModel> GetNotificationList(CommonSettingsModel.NotificationListRequest request);
        Task<ResponseViewModel> MarkAsRead(BulkRequestIdsModel request);
    }
}
