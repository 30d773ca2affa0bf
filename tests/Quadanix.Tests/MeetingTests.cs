using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Tests;

public class MeetingTests
{
    [Fact]
    public async Task A_client_opens_only_its_own_meeting()
    {
        using var app = new TestApp();
        var owner = new Client { Id = Guid.NewGuid(), UniqueId = [], FirstName = [], MiddleName = [], LastName = [], Email = [], Password = "" };
        var caregiver = new Caregiver { Id = Guid.NewGuid(), Password = "" };
        var meeting = new Meeting { Id = Guid.NewGuid(), Client = owner, Caregiver = caregiver, MeetingStatus = 1, StartDateTime = DateTime.UtcNow.AddDays(1) };
        app.Context.Meetings.Add(meeting);
        app.Context.SaveChanges();
        app.SignIn("ClientUser", Guid.NewGuid());
        var stranger = Assert.IsType<ResponseViewModel>(Assert.IsType<ObjectResult>(
            await app.Controller<ClientController>().GetMeetingById(new RequestIdModel { RequestId = meeting.Id })).Value);
        app.SignIn("ClientUser", owner.Id);
        var own = Assert.IsType<ResponseViewModel>(Assert.IsType<ObjectResult>(
            await app.Controller<ClientController>().GetMeetingById(new RequestIdModel { RequestId = meeting.Id })).Value);

        // The owner's meeting is found; its caregiver's name then needs the database.
        Assert.Equal(404, stranger.Code);
        Assert.NotEqual(404, own.Code);
    }
}
