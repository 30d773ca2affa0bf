/*
 * Declares notification operations: adding, listing, marking read, deleting in bulk or all for a
 * user, and sending.
 */
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;

namespace Quadanix.Interface.Repository.NotificationRepository
{
    public interface INotificationRepository
    {
        Task<ResponseViewModel> AddNotification(NotificationRequest model);
        Task<ResponseViewModel> DeleteAllNotification(Guid userId);
        Task<ResponseViewModel> DeleteNotification(BulkRequestIdsModel request);
        Task<ResponseViewModel> GetNotificationList(CommonSettingsModel.NotificationListRequest request);
        Task<ResponseViewModel> MarkAsRead(BulkRequestIdsModel request);
        /// <summary>
        /// Returns a plain Task, and both the notification type and the user type are bare ints.
        /// </summary>
        Task SendNotification(Guid ToUserId, FcmNotification request, int notificationType, int userType);
    }
}
