using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;

namespace Quadanix.Interface.Repository.NotificationRepository
{
    public interface INotificationRepository
    {
        Task<ResponseViewModel> AddNotification(NotificationRequest model);
        Task SendNotification(Guid ToUserId, FcmNotification request, int notificationType, int userType);
    }
}
