/*
 * Tests the notification side: deleting all of a user's notifications, and sending a push to every
 * device of a user. DeleteAllNotification must remove only the signed-in user's rows.
 * SendNotification must pick only the tokens of the given user and user type, and must keep going
 * when one send fails; ErrorLog captures the repository's error logs so the test can count failed
 * sends.
 */
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.DataLayer.QuadanixContext;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Quadanix.Repository.NotificationRepository;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;

namespace Quadanix.Tests;

public class NotificationTests
{
    /// <summary>
    /// Builds a notification of type 3 owned by the given user, with a fixed message and the
    /// current time.
    /// </summary>
    private static Notification For(Guid userId) => new() { Id = Guid.NewGuid(), Userid = userId, Message = "m", Notificationtype = 3, Senddate = DateTime.UtcNow };

    [Fact]
    public async Task Delete_all_removes_only_the_signed_in_users_notifications()
    {
        using var app = new TestApp();
        var user = Guid.NewGuid();
        var other = Guid.NewGuid();
        app.Context.Notifications.AddRange(For(user), For(user), For(other));
        app.Context.SaveChanges();
        app.SignIn("ClientUser", user);

        var result = Assert.IsType<ResponseViewModel>(Assert.IsType<ObjectResult>(await app.Controller<NotificationController>().DeleteAllNotification()).Value);

        Assert.Equal(200, result.Code);
        app.Context.ChangeTracker.Clear();
        // Only the other user's notification remains.
        Assert.Equal(other, Assert.Single(app.Context.Notifications).Userid);
    }

    /// <summary>
    /// Keeps the errors the repository logs.
    /// </summary>
    private sealed class ErrorLog : ILogger<NotificationRepository>
    {
        /// <summary>
        /// Formatted messages of Error-level entries, in logging order.
        /// </summary>
        public List<string> Errors { get; } = new();

        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

        public bool IsEnabled(LogLevel logLevel) => true;

        /// <summary>
        /// Lower levels are discarded, but IsEnabled returns true so every call reaches this
        /// filter.
        /// </summary>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            if (logLevel == LogLevel.Error)
                Errors.Add(formatter(state, exception));
        }
    }

    [Fact]
    public async Task A_push_goes_to_each_device_of_the_user_as_that_user_type_and_a_failed_send_does_not_stop_the_rest()
    {
        using var app = new TestApp();
        var user = Guid.NewGuid();
        app.Context.UserDeviceTokens.AddRange(
            new UserDeviceToken { Id = Guid.NewGuid(), Userid = user, Usertype = (int)UserType.Caregiver, DeviceId = "phone", FcmToken = "caregiver-phone" },
            new UserDeviceToken { Id = Guid.NewGuid(), Userid = user, Usertype = (int)UserType.Caregiver, DeviceId = "tablet", FcmToken = "caregiver-tablet" },
            new UserDeviceToken { Id = Guid.NewGuid(), Userid = user, Usertype = (int)UserType.Client, DeviceId = "phone", FcmToken = "client-phone" });
        app.Context.SaveChanges();
        var log = new ErrorLog();
        // ActivatorUtilities resolves the other constructor arguments from the app's services and
        // uses the supplied ErrorLog as the logger.
        var repository = ActivatorUtilities.CreateInstance<NotificationRepository>(app.Services, log);

        // No Firebase app is configured here, so every send fails and is logged once per device.
        await repository.SendNotification(user, new FcmNotification
        {
            Notification = { Title = "t", Body = "b" },
            Data = { ScreenNavigation = "/", MeetingId = "", IsCreatedByMe = "false" }
        }, (int)NotificationType.MeetingCanceled, (int)UserType.Caregiver);

        // Two errors, not three, show that the Client-type token of the same user is not used.
        // Two, not one, show that the first failure does not stop the loop.
        Assert.Equal(2, log.Errors.Count(e => e.Contains("SendPushToDevice")));
    }
}
