using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;

namespace Quadanix.Tests;

public class NotificationTests
{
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
        Assert.Equal(other, Assert.Single(app.Context.Notifications).Userid);
    }

    [Fact]
    public async Task A_push_without_a_configured_firebase_app_is_logged_and_the_job_goes_on()
    {
        using var app = new TestApp();
        var user = Guid.NewGuid();
        app.Context.UserDeviceTokens.Add(new UserDeviceToken { Id = Guid.NewGuid(), Userid = user, Usertype = 2, DeviceId = "d", FcmToken = "token" });
        app.Context.SaveChanges();

        await app.Get<INotificationRepository>().SendNotification(user, new FcmNotification
        {
            Notification = { Title = "t", Body = "b" },
            Data = { ScreenNavigation = "/", MeetingId = "", IsCreatedByMe = "false" }
        }, 3, 2);
    }
}
