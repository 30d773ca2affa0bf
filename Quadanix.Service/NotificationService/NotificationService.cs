/*
 * Forwards each notification list request to INotificationRepository and returns its response
 * unchanged. SupportTicketRepository adds notifications through the same interface.
 */
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Interface.Services.NotificationService;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Service.NotificationService
{
    /// <summary>
    /// Forwards the in-app notification list requests.
    /// </summary>
    public class NotificationService : INotificationService
    {
        private readonly INotificationRepository _notificationRepository;

        public NotificationService(INotificationRepository notificationRepository)
        {
            _notificationRepository = notificationRepository;
        }

        public Task<ResponseViewModel> GetNotificationList(CommonSettingsModel.NotificationListRequest request) => _notificationRepository.GetNotificationList(request);

        /// <summary>
        /// MarkAsRead and DeleteNotification both take a batch of ids, so one call can cover
        /// several notifications.
        /// </summary>
        public Task<ResponseViewModel> MarkAsRead(BulkRequestIdsModel request) => _notificationRepository.MarkAsRead(request);

        public Task<ResponseViewModel> DeleteNotification(BulkRequestIdsModel request) => _notificationRepository.DeleteNotification(request);

        /// <summary>
        /// Takes only the user id, so every notification for that user is in scope.
        /// </summary>
        public Task<ResponseViewModel> DeleteAllNotification(Guid userId) => _notificationRepository.DeleteAllNotification(userId);
    }
}
