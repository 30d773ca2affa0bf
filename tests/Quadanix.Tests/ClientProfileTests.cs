/*
 * Exercises the signed-in client's own profile actions: availability, favourite caregivers, the
 * looking-for-a-caregiver flag, password change and logout. SignedInClient seeds a client, its
 * detail row and a sign-in, then returns a ClientController; other test classes reuse it. Each
 * test calls the controller, then clears the change tracker and reads the rows back to check what
 * was stored.
 */
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Tests;

public class ClientProfileTests
{
    private static ResponseViewModel Body(IActionResult result) => Assert.IsType<ResponseViewModel>(Assert.IsType<ObjectResult>(result).Value);

    /// <summary>
    /// The client is Active (Status 1) and its stored password is "Old#1" encrypted with
    /// AesEncryption, which the password test depends on. The out parameter hands back the
    /// generated id so callers can query their own rows.
    /// </summary>
    internal static ClientController SignedInClient(TestApp app, out Guid clientId)
    {
        clientId = Guid.NewGuid();
        app.Context.Clients.Add(new Client
        {
            Id = clientId, UniqueId = [], FirstName = [], MiddleName = [], LastName = [], Email = [], Status = 1, Password = AesEncryption.Encrypt("Old#1")
        });
        app.Context.ClientDetails.Add(new ClientDetail
        {
            Id = Guid.NewGuid(), ClientId = clientId, Phone = [], AlternatePhone = [], Age = [], Address = [], City = [], PostalCode = [], ProfilePhotoPath = [],
            Preferredlanguage = [], PetsDetails = [], Allergies = [], SensitiveTriggers = [], AdditionalDetails = [], Latitude = [], Longitude = [], OtherCommunicationNote = []
        });
        app.Context.SaveChanges();
        app.SignIn("ClientUser", clientId);
        return app.Controller<ClientController>();
    }

    /// <summary>
    /// A 09:00 to 12:00 slot on the given day number.
    /// </summary>
    private static SpecificScheduleList Slot(int day) => new() { Day = day, StartTime = new TimeOnly(9, 0), EndTime = new TimeOnly(12, 0) };

    [Fact]
    public async Task Specific_availability_replaces_the_profiles_slots_and_flexible_needs_weekly_hours()
    {
        using var app = new TestApp();
        var controller = SignedInClient(app, out var clientId);

        // Profile and schedule type 1 sends explicit slots. The second call, with one slot, must
        // replace the first call's two slots rather than add to them.
        var first = Body(await controller.UpdateClientAvailability(new ClientAvailabilityUpdateRequest { ProfileType = 1, ScheduleType = 1, SpecificLists = [Slot(1), Slot(3)] }));
        var second = Body(await controller.UpdateClientAvailability(new ClientAvailabilityUpdateRequest { ProfileType = 1, ScheduleType = 1, SpecificLists = [Slot(5)] }));
        // Type 2 is sent without any weekly hours, which must not succeed.
        var flexible = Body(await controller.UpdateClientAvailability(new ClientAvailabilityUpdateRequest { ProfileType = 2, ScheduleType = 2 }));

        Assert.Equal((200, 200), (first.Code, second.Code));
        Assert.NotEqual(200, flexible.Code);
        app.Context.ChangeTracker.Clear();
        // Exactly one availability row remains for the client, and it holds day 5 from the second
        // call.
        Assert.Equal((byte)5, Assert.Single(app.Context.ClientAvailabilities.Where(a => a.ClientId == clientId)).Day);
    }

    [Fact]
    public async Task Favourites_and_the_looking_for_a_caregiver_flag_are_kept_per_client()
    {
        using var app = new TestApp();
        var controller = SignedInClient(app, out var clientId);
        var caregiverId = Guid.NewGuid();
        // The caregiver row exists so that favouriting points at a real caregiver.
        app.Context.Caregivers.Add(new Caregiver { Id = caregiverId, Password = "", Status = 1 });
        app.Context.SaveChanges();

        // Unfavouriting before any favourite exists returns 404 with Cannotunfavoritecaregiver.
        var unknownUnfavourite = Body(await controller.SetFavoriteCaregiver(new CaregiverFavoriteRequest { CaregiverId = caregiverId, IsFavorite = false }));
        var favourite = Body(await controller.SetFavoriteCaregiver(new CaregiverFavoriteRequest { CaregiverId = caregiverId, IsFavorite = true }));
        var unfavourite = Body(await controller.SetFavoriteCaregiver(new CaregiverFavoriteRequest { CaregiverId = caregiverId, IsFavorite = false }));
        var looking = Body(await controller.LookingForCaregiverUpdateStatus(new RequestStatusModel { Status = true }));

        Assert.Equal((404, CommonResources.Cannotunfavoritecaregiver), (unknownUnfavourite.Code, unknownUnfavourite.Message));
        Assert.Equal((200, 200, 200), (favourite.Code, unfavourite.Code, looking.Code));
        app.Context.ChangeTracker.Clear();
        // Favouriting and then unfavouriting leaves a single row with IsFavorite false, so the
        // flag is switched in place instead of the row being deleted or duplicated.
        Assert.False(app.Context.ClientFavouriteCaregivers.Single().IsFavorite);
        Assert.True(app.Context.ClientDetails.Single().IsLookingForCaregvier);
    }

    [Fact]
    public async Task Logout_forgets_the_device_and_the_password_changes_only_with_the_current_one()
    {
        using var app = new TestApp();
        var controller = SignedInClient(app, out var clientId);
        // A device token stored under this client with Client user type and FCM token "fcm", which
        // logout must remove.
        app.Context.UserDeviceTokens.Add(new UserDeviceToken { Id = Guid.NewGuid(), Userid = clientId, Usertype = (byte)UserType.Client, DeviceId = "d", FcmToken = "fcm" });
        app.Context.SaveChanges();

        // A wrong current password must fail; only a non-200 code is required, not a particular
        // one.
        var wrong = Body(await controller.ChangePassword(new ClientChangePassRequestModel { CurrentPassword = "Bad#1", NewPassword = "New#1" }));
        var changed = Body(await controller.ChangePassword(new ClientChangePassRequestModel { CurrentPassword = "Old#1", NewPassword = "New#1" }));
        var logout = Body(await controller.Logout(new LogoutRequestModel { FcmToken = "fcm" }));

        Assert.NotEqual(200, wrong.Code);
        Assert.Equal((200, 200), (changed.Code, logout.Code));
        app.Context.ChangeTracker.Clear();
        // The new password is stored encrypted and decrypts back to "New#1".
        Assert.Equal("New#1", AesEncryption.Decrypt(app.Context.Clients.Single().Password));
        Assert.Empty(app.Context.UserDeviceTokens);
    }
}
