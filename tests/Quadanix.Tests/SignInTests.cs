/*
 * Exercises the password paths of sign-in. An admin invitation token is checked and then accepted
 * once, and only before its expiry. An agency user's password change depends on the right current
 * password. Each login controller's resend-code endpoint refuses code types it does not take.
 * Passwords are stored encrypted, so the assertions decrypt them before comparing.
 */
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Tests;

public class SignInTests
{
    /// <summary>
    /// Fails the test with a type mismatch unless the action returned an ObjectResult carrying a
    /// ResponseViewModel.
    /// </summary>
    private static ResponseViewModel Body(IActionResult result) => Assert.IsType<ResponseViewModel>(Assert.IsType<ObjectResult>(result).Value);

    /// <summary>
    /// Seeds an active admin with a system role, the given invitation expiry and no password. Tests
    /// pass one hour ahead for a live invitation and one hour behind for an expired one.
    /// </summary>
    private static AdminUser Admin(TestApp app, DateTime expiry)
    {
        var role = new AdminRole { RoleName = "Admin", Status = 1, IsSystemRole = true };
        var admin = new AdminUser { Id = Guid.NewGuid(), Role = role, Status = 1, InvitationExpiryDate = expiry };
        app.Context.AdminUsers.Add(admin);
        app.Context.SaveChanges();
        return admin;
    }

    [Fact]
    public async Task Admin_accepts_the_invitation_once_and_only_before_it_expires()
    {
        using var app = new TestApp();
        var admin = Admin(app, DateTime.UtcNow.AddHours(1));
        // The invitation token is the admin id encrypted with the default key and IV that TestApp
        // sets.
        var token = AesEncryption.Encrypt(admin.Id.ToString());
        var login = app.Controller<AdminUserLoginController>();
        var common = app.Controller<CommonController>();

        var pending = Body(await common.CheckInvitationAccepted(new UserInvitationcheckModel { UserType = (int)UserType.SuperAdmin, Token = token }));
        Assert.True(pending.Status);

        var set = Body(await login.SetInviteAdminUserPassword(new SetInviteUserPasswordRequestModel { Token = token, Password = "Secret#1" }));
        Assert.Equal(200, set.Code);
        // Detaches tracked entities so the next query reads the row as the controller saved it,
        // not the instance already held in memory.
        app.Context.ChangeTracker.Clear();
        var saved = app.Context.AdminUsers.Single();
        Assert.Equal(("Secret#1", (byte)InvitationStatus.Accepted), (AesEncryption.Decrypt(saved.Password!), saved.InvitationStatus));

        // Reusing the token after acceptance must fail with 400 and the already-accepted message,
        // and the invitation check then reports the same message.
        var again = Body(await login.SetInviteAdminUserPassword(new SetInviteUserPasswordRequestModel { Token = token, Password = "Other#2" }));
        Assert.Equal((400, CommonResources.InvitationAlreadyAccepted), (again.Code, again.Message));
        var accepted = Body(await common.CheckInvitationAccepted(new UserInvitationcheckModel { UserType = (int)UserType.SuperAdmin, Token = token }));
        Assert.Equal(CommonResources.InvitationAlreadyAccepted, accepted.Message);
    }

    [Fact]
    public async Task An_expired_invitation_sets_no_password()
    {
        using var app = new TestApp();
        var admin = Admin(app, DateTime.UtcNow.AddHours(-1));

        var result = Body(await app.Controller<AdminUserLoginController>().SetInviteAdminUserPassword(
            new SetInviteUserPasswordRequestModel { Token = AesEncryption.Encrypt(admin.Id.ToString()), Password = "Secret#1" }));

        Assert.Equal((400, CommonResources.InvitationLinkExpired), (result.Code, result.Message));
        // Clears tracked entities so the null check reads the stored row: an expired token must
        // leave Password unset.
        app.Context.ChangeTracker.Clear();
        Assert.Null(app.Context.AdminUsers.Single().Password);
    }

    [Fact]
    public async Task Agency_user_changes_the_password_only_with_the_right_current_one()
    {
        using var app = new TestApp();
        var role = app.AddAgency();
        var user = new AgencyUser { Id = Guid.NewGuid(), AgencyId = role.AgencyId, RoleId = role.Id, Status = 1, Password = AesEncryption.Encrypt("Old#1") };
        app.Context.AgencyUsers.Add(user);
        app.Context.SaveChanges();
        // Signs in with the agency of the seeded role, so the claims point at this user in that
        // agency.
        app.SignIn("AgencyUser", user.Id, role.AgencyId);
        var controller = app.Controller<AgencyUsersController>();

        // The three calls run in order against the same row. A wrong current password and a new
        // password equal to the current one must both leave Old#1 in place, which is why the third
        // call can still use Old#1 to change it.
        var wrong = Body(await controller.ChangePassword(new UserChangePassRequestModel { CurrentPassword = "Bad#1", NewPassword = "New#1" }));
        var same = Body(await controller.ChangePassword(new UserChangePassRequestModel { CurrentPassword = "Old#1", NewPassword = "Old#1" }));
        var done = Body(await controller.ChangePassword(new UserChangePassRequestModel { CurrentPassword = "Old#1", NewPassword = "New#1" }));

        Assert.Equal(CommonResources.InvalidCurrentPassword, wrong.Message);
        Assert.Equal(CommonResources.CurrentPassword_NewPasswordSameMsg, same.Message);
        Assert.Equal(200, done.Code);
        app.Context.ChangeTracker.Clear();
        Assert.Equal("New#1", AesEncryption.Decrypt(app.Context.AgencyUsers.Single().Password!));
    }

    [Fact]
    public async Task Verification_codes_are_only_sent_for_the_types_each_sign_in_knows()
    {
        using var app = new TestApp();

        // Each endpoint gets a code type the test expects it to reject: Activation for admin, and
        // 3 for caregiver and client. No user with this email is seeded, so the invalid-type
        // message must come before any lookup of the user.
        var admin = Body(await app.Controller<AdminUserLoginController>().ResendVerificationCode(
            new ResendVerificationCode { Email = "a@example.com", VerificationCodeType = (int)VerificationCodeType.Activation }));
        var caregiver = Body(await app.Controller<CaregiverLoginController>().ResendVerificationCode(
            new ResendVerificationCode { Email = "a@example.com", VerificationCodeType = 3 }));
        var client = Body(await app.Controller<ClientLoginController>().ResendVerificationCode(
            new Quadanix.Library.ViewModels.Client.ClientResendVerificationCode { Email = "a@example.com", VerificationCodeType = 3 }));

        Assert.All(new[] { admin, caregiver, client }, r => Assert.Equal((400, CommonResources.InvalidVerificationCodeType), (r.Code, r.Message)));
    }
}
