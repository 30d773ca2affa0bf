/*
 * Tests CommonController: the master lists it returns for requested type ids, the import template
 * workbook it builds, and the authorization rule on its EncryptionHelper action. The first two
 * call the controller through TestApp and unwrap the ResponseViewModel. The third does not call
 * the action; it rebuilds the action's authorization policy from the attributes and runs it
 * against sample principals.
 */
using System.Reflection;
using System.Security.Claims;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.MasterStatusModel;

namespace Quadanix.Tests;

public class CommonTests
{
    private static ResponseViewModel Body(IActionResult result) => Assert.IsType<ResponseViewModel>(Assert.IsType<ObjectResult>(result).Value);

    [Fact]
    public async Task Master_lists_come_from_the_enums_the_database_and_the_users_agency()
    {
        using var app = new TestApp();
        app.Context.AdminRoles.Add(new AdminRole { RoleName = "Super Admin", Status = 1 });
        var agencyRole = app.AddAgency();
        var otherAgency = app.AddAgency();
        app.SignIn("AgencyUser", Guid.NewGuid(), agencyRole.AgencyId);

        // Four type ids are requested. The assertions expect the status, admin role, agency role
        // and country lists to be filled, and the gender list, which was not requested, to stay
        // null.
        var lists = Assert.IsType<AllEnumMasterList>(Body(await app.Controller<CommonController>().GetAllMasterStatusList(
            new GetEnumlistRequestModel { TypeIds = new List<int> { 0, 1, 2, 8 } })).Data);

        // Status names come back in this order and spelling, including "In Active".
        Assert.Equal(new[] { "In Active", "Active", "Delete" }, lists.StatusList.Select(s => s.Name));
        Assert.Equal("Super Admin", Assert.Single(lists.AdminRoleList).Name);
        // Only the signed-in user's agency role is listed; the second agency's role is left out.
        Assert.Equal(agencyRole.Id, Assert.Single(lists.AgencyRoleList).Id);
        Assert.Equal("United States", lists.CountryList.First().Name);
        Assert.Null(lists.GenderList);
    }

    [Fact]
    public async Task Import_template_is_a_workbook_of_the_client_columns()
    {
        using var app = new TestApp();
        var controller = app.Controller<CommonController>();

        // RequestId 2 returns the client template, and RequestId 1 must return 404.
        var template = Assert.IsType<ExportExcelData>(Body(await controller.SampleFileforImport(new RequestIdentityModel { RequestId = 2 })).Data);
        var other = Body(await controller.SampleFileforImport(new RequestIdentityModel { RequestId = 1 }));

        using var workbook = new XLWorkbook(new MemoryStream(template.fileByte!));
        var header = workbook.Worksheet(1).Row(1).CellsUsed().Select(c => c.GetString());
        // The template's header row must match ClientImportColumns exactly and in order.
        Assert.Equal(SampleDataHelper.ClientImportColumns, header);
        Assert.Equal(404, other.Code);
    }

    [Fact]
    public async Task Only_an_administrator_may_encrypt_or_decrypt_with_the_applications_key()
    {
        using var app = new TestApp();
        // The policy combines the attributes on the action and on the controller class, as the
        // framework does when it evaluates a request.
        var action = typeof(CommonController).GetMethod(nameof(CommonController.EncryptionHelper))!;
        var policy = await AuthorizationPolicy.CombineAsync(app.Get<IAuthorizationPolicyProvider>(),
            action.GetCustomAttributes<AuthorizeAttribute>().Concat(typeof(CommonController).GetCustomAttributes<AuthorizeAttribute>()));
        // Passing an authentication type ("Bearer") makes the identity authenticated, so only the
        // role claim separates these principals.
        ClaimsPrincipal User(string role) => new(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Role, role) }, "Bearer"));

        Assert.NotNull(policy);
        var authorization = app.Get<IAuthorizationService>();
        // An identity without an authentication type is anonymous and fails; a ClientUser also
        // fails; only AdminUser passes.
        Assert.False((await authorization.AuthorizeAsync(new ClaimsPrincipal(new ClaimsIdentity()), policy)).Succeeded);
        Assert.False((await authorization.AuthorizeAsync(User("ClientUser"), policy)).Succeeded);
        Assert.True((await authorization.AuthorizeAsync(User("AdminUser"), policy)).Succeeded);
    }
}
