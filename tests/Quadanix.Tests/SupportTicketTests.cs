/*
 * Covers support tickets from both sides. A client creates, edits, lists and deletes its ticket
 * while another client's requests for the same id find nothing, and an admin changes the ticket's
 * status. Switching users goes through SignIn, which replaces the user on the shared HttpContext
 * accessor, and a controller is created after each switch.
 */
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.SupportTickets;

namespace Quadanix.Tests;

public class SupportTicketTests
{
    private static ResponseViewModel Body(IActionResult result) => Assert.IsType<ResponseViewModel>(Assert.IsType<ObjectResult>(result).Value);

    [Fact]
    public async Task A_client_creates_edits_lists_and_deletes_only_its_own_tickets()
    {
        using var app = new TestApp();
        var owner = Guid.NewGuid();
        app.SignIn("ClientUser", owner);
        var client = app.Controller<ClientController>();
        var created = Body(await client.CreateSupportTicket(new ClientSupportTicketCreateRequestModel { Title = "Login", Description = "Cannot sign in" }));
        var ticketId = app.Context.SupportTickets.Single().Id;

        // A second client with a fresh id. Its edit and delete of the owner's ticket are expected
        // to return 404, as if the ticket did not exist, and its list to total 0.
        app.SignIn("ClientUser", Guid.NewGuid());
        var stranger = app.Controller<ClientController>();
        var strangerEdit = Body(await stranger.EditSupportTicket(new ClientSupportTicketDetailViewModel { TicketId = ticketId, Title = "x", Description = "y" }));
        var strangerDelete = Body(await stranger.DeleteSupportTicket(new RequestIdModel { RequestId = ticketId }));
        var strangerList = Assert.IsType<ClientSupportTicketDataModel>(Body(await stranger.GetSupportTicketsList(new DataSourceRequestModel { Page = 1, PageSize = 10 })).Data);

        app.SignIn("ClientUser", owner);
        client = app.Controller<ClientController>();
        var edited = Body(await client.EditSupportTicket(new ClientSupportTicketDetailViewModel { TicketId = ticketId, Title = "Login fails", Description = "Cannot sign in" }));
        var list = Assert.IsType<ClientSupportTicketDataModel>(Body(await client.GetSupportTicketsList(new DataSourceRequestModel { Page = 1, PageSize = 10 })).Data);
        var deleted = Body(await client.DeleteSupportTicket(new RequestIdModel { RequestId = ticketId }));
        var afterDelete = Assert.IsType<ClientSupportTicketDataModel>(Body(await client.GetSupportTicketsList(new DataSourceRequestModel { Page = 1, PageSize = 10 })).Data);

        Assert.Equal((200, 404, 404, 0), (created.Code, strangerEdit.Code, strangerDelete.Code, strangerList.Total));
        Assert.Equal((200, "Login fails", 200, 0), (edited.Code, Assert.Single(list.Tickets).Title, deleted.Code, afterDelete.Total));
    }

    [Fact]
    public async Task Admin_resolves_a_ticket_only_with_a_comment_a_later_status_keeps_it_and_reading_marks_it_seen()
    {
        using var app = new TestApp();
        app.SignIn("ClientUser", Guid.NewGuid());
        await app.Controller<ClientController>().CreateSupportTicket(new ClientSupportTicketCreateRequestModel { Title = "Help", Description = "Please" });
        var ticketId = app.Context.SupportTickets.Single().Id;
        // Admin claims with an arbitrary id; the ticket was created by the client signed in just
        // before.
        app.SignIn("AdminUser", Guid.NewGuid());
        var admin = app.Controller<AdminSupportTicketController>();

        // A whitespace-only comment with status Resolved must be refused with a
        // BadRequestObjectResult rather than a 200 body, so the result is not passed through Body.
        var withoutComment = await admin.UpdateStatus(new AdminSupportTicketUpdateRequestModel { TicketId = ticketId, Status = (byte)SupportTicketStatus.Resolved, AdminComments = " " });
        // Reading the ticket by id is what is expected to set ViewByAdmin, which is checked at the
        // end.
        var read = Body(await admin.GetTicketById(new RequestIdModel { RequestId = ticketId }));
        var resolved = Body(await admin.UpdateStatus(new AdminSupportTicketUpdateRequestModel { TicketId = ticketId, Status = (byte)SupportTicketStatus.Resolved, AdminComments = "Fixed" }));

        // Moving back to InProgress without a comment must keep the comment saved with the
        // resolution. The final row should therefore hold InProgress, "Fixed" and ViewByAdmin
        // true.
        var reopened = Body(await admin.UpdateStatus(new AdminSupportTicketUpdateRequestModel { TicketId = ticketId, Status = (byte)SupportTicketStatus.InProgress }));

        Assert.IsType<BadRequestObjectResult>(withoutComment);
        Assert.Equal((200, 200, 200), (read.Code, resolved.Code, reopened.Code));
        // Detaches tracked entities so the ticket is reloaded from SQLite with the values the
        // controller saved.
        app.Context.ChangeTracker.Clear();
        var ticket = app.Context.SupportTickets.Single();
        Assert.Equal(((byte)SupportTicketStatus.InProgress, "Fixed", true), (ticket.TicketStatus, ticket.AdminComment, ticket.ViewByAdmin));
    }
}
