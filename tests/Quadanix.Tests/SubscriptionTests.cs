/*
 * Checks that a purchase the store does not report as paid leaves the client unsubscribed. The
 * test writes a service-account file with a freshly made key so the store check can run, then
 * sends an Android purchase, a request with an unknown device type and a status query. It expects
 * a single expired plan row, and IsIndependentClient still null.
 */
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.ClientSubscriptionPlan;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Tests;

public class SubscriptionTests
{
    private static ResponseViewModel Body(IActionResult result) => Assert.IsType<ResponseViewModel>(Assert.IsType<ObjectResult>(result).Value);

    [Fact]
    public async Task A_purchase_the_store_answers_as_unpaid_leaves_the_client_unsubscribed()
    {
        // The store check reads its service account from wwwroot under the working directory.
        var folder = Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "AndroidSubscriptionApp");
        Directory.CreateDirectory(folder);
        // A fresh 2048-bit key gives the service-account JSON a well-formed PKCS#8 private key to
        // load.
        using var key = RSA.Create(2048);
        File.WriteAllText(Path.Combine(folder, "service-account.json"), JsonSerializer.Serialize(new Dictionary<string, string>
        {
            ["type"] = "service_account", ["project_id"] = "test", ["private_key_id"] = "1", ["private_key"] = key.ExportPkcs8PrivateKeyPem(),
            ["client_email"] = "test@test.iam.gserviceaccount.com", ["client_id"] = "1", ["token_uri"] = "https://oauth2.googleapis.com/token"
        }));
        try
        {
            using var app = new TestApp();
            ClientProfileTests.SignedInClient(app, out var clientId);
            // Clears entities tracked during setup so the controller's queries and saves are not
            // served from them.
            app.Context.ChangeTracker.Clear();
            var controller = app.Controller<ClientSubscriptionPlanController>();

            var android = Body(await controller.SubcribeToUser(new SubscriptionRequest { PurchaseToken = "play-token", DeviceType = 1 }));
            // DeviceType 3 is expected to be refused with 400.
            var unknownStore = Body(await controller.SubcribeToUser(new SubscriptionRequest { PurchaseToken = "x", DeviceType = 3 }));
            var status = Assert.IsType<ClientSubscriptionPlanViewModel>(Body(await controller.GetUserSubscriptionPlanStatus()).Data);

            Assert.True(Assert.IsType<ClientSubscriptionPlanViewModel>(android.Data).IsExpired);
            Assert.Equal(400, unknownStore.Code);
            Assert.True(status.IsExpired);
            app.Context.ChangeTracker.Clear();
            var plan = Assert.Single(app.Context.ClientPlanDetails);
            Assert.Equal(("SUBSCRIPTION_STATE_EXPIRED", (byte)SubscriptionStatus.Expired), (plan.SubscriptionState, plan.Status));
            Assert.Null(app.Context.ClientDetails.Single().IsIndependentClient);
        }
        finally
        {
            // Removes the folder even when an assertion fails, so a later run in the same working
            // directory starts without the file.
            Directory.Delete(Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "AndroidSubscriptionApp"), true);
        }
    }
}
