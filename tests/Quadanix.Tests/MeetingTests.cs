/*
 * Checks that meeting actions only reach a meeting through its own client or caregiver.
 * GetMeetingById returns 404 to any other signed-in client, and a reschedule from an unrelated
 * client or caregiver id returns 404 without writing a reschedule row.
 */
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Library.ViewModels.Meetings;
using Quadanix.Repository.ClientRepository;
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
        // The client and caregiver are attached as navigation objects, so a single SaveChanges
        // inserts all three rows.
        var meeting = new Meeting { Id = Guid.NewGuid(), Client = owner, Caregiver = caregiver, MeetingStatus = 1, StartDateTime = DateTime.UtcNow.AddDays(1) };
        app.Context.Meetings.Add(meeting);
        app.Context.SaveChanges();
        // The first sign-in uses a random client id that does not own the meeting.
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

    [Fact]
    public async Task Neither_a_client_nor_a_caregiver_reschedules_a_meeting_of_someone_else()
    {
        using var app = new TestApp();
        var meeting = new Meeting
        {
            Id = Guid.NewGuid(), MeetingStatus = 1, StartDateTime = DateTime.UtcNow.AddDays(1),
            Client = new Client { Id = Guid.NewGuid(), UniqueId = [], FirstName = [], MiddleName = [], LastName = [], Email = [], Password = "" },
            Caregiver = new Caregiver { Id = Guid.NewGuid(), Password = "" }
        };
        app.Context.Meetings.Add(meeting);
        app.Context.SaveChanges();
        var request = new RescheduleMeetingRequestModel { MeetingId = meeting.Id, Date = DateTime.UtcNow.AddDays(2), TimeSlot = "10:00", ReschedulingReason = "r", SchedulingDateTime = DateTime.UtcNow.AddDays(2) };

        // The client path is called on ClientRepository directly and the caregiver path through
        // ICaregiverRepository. Each gets a new id that is unrelated to the meeting.
        var byClient = await ((ClientRepository)app.Get<IClientRepository>()).RescheduleMeeting(request, Guid.NewGuid());
        var byCaregiver = await app.Get<ICaregiverRepository>().RescheduleMeetingAsync(request, Guid.NewGuid());

        Assert.Equal((404, 404), (byClient.Code, byCaregiver.Code));
        // A rejected reschedule leaves no reschedule record behind.
        Assert.Empty(app.Context.MeetingReScheduleMeetings);
    }
}
