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
    public async Task A_purchase_the_store_does_not_confirm_leaves_the_client_unsubscribed()
    {
        using var app = new TestApp();
        ClientProfileTests.SignedInClient(app, out var clientId);
        app.Context.ChangeTracker.Clear();
        var controller = app.Controller<ClientSubscriptionPlanController>();

        var android = Body(await controller.SubcribeToUser(new SubscriptionRequest { PurchaseToken = "play-token", DeviceType = 1 }));
        var apple = Body(await controller.SubcribeToUser(new SubscriptionRequest { PurchaseToken = "apple-token", DeviceType = 2 }));
        var unknownStore = Body(await controller.SubcribeToUser(new SubscriptionRequest { PurchaseToken = "x", DeviceType = 3 }));
        var status = Assert.IsType<ClientSubscriptionPlanViewModel>(Body(await controller.GetUserSubscriptionPlanStatus()).Data);

        Assert.True(Assert.IsType<ClientSubscriptionPlanViewModel>(android.Data).IsExpired);
        Assert.True(Assert.IsType<ClientSubscriptionPlanViewModel>(apple.Data).IsExpired);
        Assert.Equal(400, unknownStore.Code);
        Assert.True(status.IsExpired);
        app.Context.ChangeTracker.Clear();
        Assert.All(app.Context.ClientPlanDetails, p => Assert.Equal((byte)SubscriptionStatus.Expired, p.Status));
        Assert.NotEqual(true, app.Context.ClientDetails.Single().IsIndependentClient);
    }
}
