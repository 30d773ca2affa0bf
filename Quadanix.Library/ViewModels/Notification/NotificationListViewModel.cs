/*
 * Data shapes for push notifications and the in-app notification list. They cover an FCM message
 * with a recipient, a visible title and body, and a data block. They also cover list items with
 * their counts, and a request to store a notification for a user.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Notification
{
    public class FCMNotificationModel
    {
    }

    public class FcmNotification
    {
        public string To { get; set; }
        /// <summary>
        /// Title and body objects start non-null, so callers can set their fields directly.
        /// </summary>
        public NotificationMsgModel Notification { get; set; } = new NotificationMsgModel();
        public NotificationParameters Data { get; set; } = new NotificationParameters();
    }

    /// <summary>
    /// Every value is a string, including flags such as IsCreatedByMe, since FCM data payloads
    /// carry only string values.
    /// </summary>
    public class NotificationParameters
    {
        public string? MeetingId { get; set; }
        public string? IsCreatedByMe { get; set; }
        public string? Hasappacess { get; set; }
        public string? AgencyAssociationStatusMsg { get; set; }        
        public string? Title { get; set; }
        public string? Body { get; set; }
        public string ScreenNavigation { get; set; } = "";
    }

    public class NotificationMsgModel
    {
        public string Title { get; set; } = "";
        public string Body { get; set; } = "";
    }

    public class NotificationItemResponse
    {
        public Guid NotificationId { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string ScreenNavigation { get; set; }
        /// <summary>
        /// Kept as a string, the same as in the notification request and the push data block.
        /// </summary>
        public string? IsCreatedByMe { get; set; }
        public bool IsRead { get; set; }
        public Guid? ModuleId { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    public class NotificationListResponse
    {
        public int TotalCount { get; set; }
        public int TotalUnreadCount { get; set; }
        public bool IsAnyNewSupportTicket { get; set; }
        public List<NotificationItemResponse> NotificationsList { get; set; }
    }

    public class NotificationRequest
    {
        public Guid UserId { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public byte NotificationType { get; set; }
        public Guid CreatedBy { get; set; }
        /// <summary>
        /// Defaults to the text "false" rather than a bool.
        /// </summary>
        public String? IsCreatedByMe { get; set; } = "false";
        public Guid? ModuleId { get; set; }
        public string ScreenNavigation { get; set; }
    }

}
