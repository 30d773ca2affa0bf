/*
 * Covers three client flows: a client added by an agency sets a password through an encrypted
 * link, an agency adds and removes its own client association, and an agency imports clients from
 * an Excel workbook. Body unwraps each controller result into the shared ResponseViewModel so the
 * tests can compare codes and messages. AddClient seeds a bare client row straight into the
 * context. The controllers are expected to work on the same context, which is why the tests clear
 * its change tracker before reading results back.
 */
using ClosedXML.Excel;
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Tests;

public class AgencyClientTests
{
    /// <summary>
    /// Fails the test unless the result is an ObjectResult whose value is a ResponseViewModel, so
    /// every caller can read Code and Message directly.
    /// </summary>
    private static ResponseViewModel Body(IActionResult result) => Assert.IsType<ResponseViewModel>(Assert.IsType<ObjectResult>(result).Value);

    /// <summary>
    /// Encrypted fields are empty byte arrays and the link expiry is linkHours from now; the
    /// defaults give a client with invitation status 0 whose link is valid for an hour, and a
    /// negative linkHours would give one that has already expired.
    /// </summary>
    private static Client AddClient(TestApp app, byte invitationStatus = 0, int linkHours = 1)
    {
        var client = new Client
        {
            Id = Guid.NewGuid(), UniqueId = [], FirstName = [], MiddleName = [], LastName = [], Email = [], Password = "", Status = 0,
            InvitationStatus = invitationStatus, SetPasswordLinkExpiry = DateTime.UtcNow.AddHours(linkHours)
        };
        app.Context.Clients.Add(client);
        app.Context.SaveChanges();
        return client;
    }

    [Fact]
    public async Task Client_added_by_an_agency_sets_the_password_once_through_the_link()
    {
        using var app = new TestApp();
        var client = AddClient(app);
        var controller = app.Controller<ClientLoginController>();
        // The token is the client id run through AesEncryption, and the same request object is
        // sent twice to test reuse of the link.
        var request = new SetInviteUserPasswordRequestModel { Token = AesEncryption.Encrypt(client.Id.ToString()), Password = "Secret#1" };

        var first = Body(await controller.SetInviteClientUserPassword(request));
        var second = Body(await controller.SetInviteClientUserPassword(request));

        Assert.Equal(200, first.Code);
        // The second call must return 400 with InvitationAlreadyAccepted, so the first call has to
        // record that the invitation was used.
        Assert.Equal((400, CommonResources.InvitationAlreadyAccepted), (second.Code, second.Message));
        // Clearing tracked entities forces the next query to load the stored row instead of
        // handing back the instance the controller changed.
        app.Context.ChangeTracker.Clear();
        var saved = app.Context.Clients.Single();
        // The password is stored AES-encrypted rather than as plain text, and setting it also
        // moves the client to Active.
        Assert.Equal(("Secret#1", (byte)Status.Active), (AesEncryption.Decrypt(saved.Password), saved.Status));
    }

    [Fact]
    public async Task Agency_associates_a_client_once_and_removes_only_its_own_association()
    {
        using var app = new TestApp();
        var role = app.AddAgency();
        var other = app.AddAgency();
        // Reuses the client seeding from ClientProfileTests, which adds the ClientDetail row. The
        // SignIn that follows replaces the client sign-in with an agency user.
        ClientProfileTests.SignedInClient(app, out var clientId);
        var client = app.Context.Clients.Single(c => c.Id == clientId);
        app.SignIn("AgencyUser", Guid.NewGuid(), role.AgencyId);
        var controller = app.Controller<AgencyManageClientController>();

        // The expected codes are 404 for an unknown client id, 200 for the first association and
        // 409 for a repeat with the same client.
        var unknown = Body(await controller.AssociateClientWithAgency(new RequestIdModel { RequestId = Guid.NewGuid() }));
        var added = Body(await controller.AssociateClientWithAgency(new RequestIdModel { RequestId = client.Id }));
        var again = Body(await controller.AssociateClientWithAgency(new RequestIdModel { RequestId = client.Id }));
        // A second agency's association is added directly, so the delete below must be shown to
        // leave it untouched.
        app.Context.ClientAssociatedAgencies.Add(new ClientAssociatedAgency
        {
            Id = Guid.NewGuid(), ClientId = client.Id, AgencyId = other.AgencyId, Status = 1, ApprovalReason = "", StatusReason = ""
        });
        app.Context.SaveChanges();
        var own = app.Context.ClientAssociatedAgencies.Single(a => a.AgencyId == role.AgencyId);
        var deleted = Body(await controller.DeleteClient(new DeleteClientAssociatedStatuswithReasonModel { ClientId = client.Id, ClientAssociatedId = own.Id }));

        Assert.Equal((404, 200, 409, 200), (unknown.Code, added.Code, again.Code, deleted.Code));
        app.Context.ChangeTracker.Clear();
        // Associating marks the client's detail row as an associated client.
        Assert.True(app.Context.ClientDetails.Single().IsAssociatedClient);
        // Deleting keeps the row and sets its Status to Delete, which is why Single still finds
        // it.
        Assert.Equal((byte)Status.Delete, app.Context.ClientAssociatedAgencies.Single(a => a.AgencyId == role.AgencyId).Status);
        Assert.Equal((byte)Status.Active, app.Context.ClientAssociatedAgencies.Single(a => a.AgencyId == other.AgencyId).Status);
    }

    [Fact]
    public async Task Import_reports_each_row_it_cannot_add_and_rejects_a_workbook_without_the_template_columns()
    {
        using var app = new TestApp();
        var role = app.AddAgency();
        app.SignIn("AgencyUser", Guid.NewGuid(), role.AgencyId);
        var controller = app.Controller<AgencyManageClientController>();
        var table = SampleDataHelper.GetClientSampleTable();
        // The first sample row loses its LastName and a second row with the state code "ZZ" is
        // added, so each row fails for a different reason.
        table.Rows[0]["LastName"] = "";
        table.Rows.Add("Ann", "", "Lee", "ann@example.com", "", "", "", "", "", "", "ZZ", "", "");

        var result = Body(await controller.ImportClientData(new CommonImportRequestModel { FileBytes = ExcelHelper.GenerateExcelFile(table, "Clients") }));
        var report = Assert.IsType<ClientImportResponseDto>(result.Data);

        // Row numbers count the header as row 1, so the emptied first data row is 2 and the
        // appended row is 3. Each error carries its own message: a missing required field gives
        // InadequateRequestMessage, and an unknown state gives NotFound formatted with State.
        Assert.Equal(new[] { (2, CommonResources.InadequateRequestMessage), (3, string.Format(CommonResources.NotFound, CommonResources.State)) },
            report.Errors.Select(e => (e.RowNumber, e.ErrorMessage)));

        // The sheet keeps the expected name "Clients" but has only a "Name" header, so the 400
        // comes from the missing template columns and not from the sheet name.
        using var wrong = new XLWorkbook();
        wrong.Worksheets.Add("Clients").Cell(1, 1).Value = "Name";
        var stream = new MemoryStream();
        wrong.SaveAs(stream);
        var rejected = Body(await controller.ImportClientData(new CommonImportRequestModel { FileBytes = stream.ToArray() }));
        Assert.Equal(400, rejected.Code);
    }
}
