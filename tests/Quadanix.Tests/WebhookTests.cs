using System.Text;
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;

namespace Quadanix.Tests;

public class WebhookTests
{
    private static WebhookController Receiving(TestApp app, string body, string? stripeSignature = null)
    {
        var controller = app.Controller<WebhookController>();
        controller.HttpContext.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(body));
        if (stripeSignature != null)
            controller.HttpContext.Request.Headers["Stripe-Signature"] = stripeSignature;
        return controller;
    }

    [Fact]
    public async Task Stripe_events_not_signed_with_the_configured_secret_are_refused()
    {
        using var app = new TestApp();
        var body = "{\"id\":\"evt_1\",\"object\":\"event\",\"type\":\"checkout.session.completed\",\"data\":{\"object\":{}}}";

        var result = await Receiving(app, body, "t=1,v1=0000").HandleStripeWebhook();

        Assert.IsType<BadRequestObjectResult>(result);
    }

    [Fact]
    public async Task Checkr_events_are_read_from_their_data_object_and_always_answered()
    {
        using var app = new TestApp();
        var body = "{\"type\":\"invitation.completed\",\"data\":{\"object\":{\"id\":\"inv_1\",\"candidate_id\":\"cand_1\",\"status\":\"completed\"}}}";

        var result = await Receiving(app, body).HandleCheckrWebhook();

        Assert.IsType<OkResult>(result);
    }
}
