using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Tests;

public class MeetingTests
{
    [Fact]
    public async Task A_client_cannot_open_another_clients_meeting()
    {
        using var app = new TestApp();
        var owner = new Client { Id = Guid.NewGuid(), UniqueId = [], FirstName = [], MiddleName = [], LastName = [], Email = [], Password = "" };
        var caregiver = new Caregiver { Id = Guid.NewGuid(), Password = "" };
        var meeting = new Meeting { Id = Guid.NewGuid(), Client = owner, Caregiver = caregiver, MeetingStatus = 1, StartDateTime = DateTime.UtcNow.AddDays(1) };
        app.Context.Meetings.Add(meeting);
        app.Context.SaveChanges();
        app.SignIn("ClientUser", Guid.NewGuid());

        var result = Assert.IsType<ResponseViewModel>(Assert.IsType<ObjectResult>(
            await app.Controller<ClientController>().GetMeetingById(new RequestIdModel { RequestId = meeting.Id })).Value);

        Assert.Equal(404, result.Code);
    }
}
