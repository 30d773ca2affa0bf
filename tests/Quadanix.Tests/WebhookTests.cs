/*
 * Sends raw webhook bodies to WebhookController and checks signature handling for payment and
 * background-check events. Receiving builds the controller, puts the body on the request stream
 * and sets the signature headers. Where the event should reach the payment service, a
 * StatusRecorder is passed in place of the registered one so the test can read what was handed
 * over. Signatures are computed here with HMAC-SHA256 over the secrets set in TestApp's
 * configuration.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Quadanix.API.Controllers;
using Quadanix.Interface.Services.CaregiverService;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Stripe;
using Stripe;

namespace Quadanix.Tests;

public class WebhookTests
{
    /// <summary>
    /// Records the statuses the webhooks hand to the payment service.
    /// </summary>
    private sealed class StatusRecorder : IStripePaymentService
    {
        /// <summary>
        /// Statuses in the order they were received; one recorder is shared across all calls within
        /// a test.
        /// </summary>
        public List<checkrStatusModel> Statuses { get; } = new();

        public Task<ResponseViewModel> AddCaregiverCheckrStatus(checkrStatusModel req)
        {
            Statuses.Add(req);
            return Task.FromResult(new ResponseViewModel());
        }

        public Task<ResponseViewModel> CreateCheckrinvitation(Guid caregiverId) => Task.FromResult(new ResponseViewModel());
    }

    private static WebhookController Receiving(TestApp app, string body, string? stripeSignature = null, IStripePaymentService? service = null, string? checkrSignature = null)
    {
        // With a service given, ActivatorUtilities uses it for the matching constructor parameter
        // and resolves the rest from the test scope.
        var controller = service == null
            ? app.Controller<WebhookController>()
            : ActivatorUtilities.CreateInstance<WebhookController>(app.Services, service);
        // Sets a fresh request in both branches, so the body and headers below go on a clean
        // HttpContext.
        controller.ControllerContext = new ControllerContext { HttpContext = new Microsoft.AspNetCore.Http.DefaultHttpContext { RequestServices = app.Services } };
        controller.HttpContext.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(body));
        if (stripeSignature != null)
            controller.HttpContext.Request.Headers["Stripe-Signature"] = stripeSignature;
        if (checkrSignature != null)
            controller.HttpContext.Request.Headers["X-Checkr-Signature"] = checkrSignature;
        return controller;
    }

    [Fact]
    public async Task Stripe_events_not_signed_with_the_configured_secret_are_refused()
    {
        using var app = new TestApp();
        var body = "{\"id\":\"evt_1\",\"object\":\"event\",\"type\":\"checkout.session.completed\",\"data\":{\"object\":{}}}";

        // A signature that is not the HMAC of this body under the configured secret must be
        // refused with 400.
        var result = await Receiving(app, body, "t=1,v1=0000").HandleStripeWebhook();

        Assert.IsType<BadRequestObjectResult>(result);
    }

    [Fact]
    public async Task A_failed_checkout_payment_is_stored_for_the_caregiver_of_the_session()
    {
        using var app = new TestApp();
        var caregiverId = Guid.NewGuid();
        // The event carries the library's own API version and the envelope fields it reads when
        // parsing, with the caregiver id in the session's metadata.
        var body = "{\"id\":\"evt_1\",\"object\":\"event\",\"api_version\":\"" + StripeConfiguration.ApiVersion + "\",\"created\":1,\"livemode\":false,\"pending_webhooks\":1,\"request\":{\"id\":null},\"type\":\"checkout.session.async_payment_failed\","
            + "\"data\":{\"object\":{\"id\":\"cs_1\",\"object\":\"checkout.session\",\"payment_intent\":\"pi_1\",\"metadata\":{\"caregiverid\":\"" + caregiverId + "\"}}}}";
        var timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Signs as the Stripe header expects: lowercase hex HMAC-SHA256 of "timestamp.body" keyed
        // by the webhook secret. The current time keeps the timestamp within the tolerance check.
        var signature = Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes("whsec_test"), Encoding.UTF8.GetBytes($"{timestamp}.{body}"))).ToLowerInvariant();
        var recorder = new StatusRecorder();

        var result = await Receiving(app, body, $"t={timestamp},v1={signature}", recorder).HandleStripeWebhook();

        Assert.IsType<OkResult>(result);
        var status = Assert.Single(recorder.Statuses);
        Assert.Equal((caregiverId, "pi_1", (int)CheckrStatus.PaymentFailed), (status.CaregiverId!.Value, status.ReferenceId, status.CheckrStatus));
    }

    [Fact]
    public async Task A_submitted_Checkr_form_is_stored_for_the_candidate_only_when_signed_with_the_API_key()
    {
        using var app = new TestApp();
        var body = "{\"type\":\"invitation.completed\",\"data\":{\"object\":{\"id\":\"inv_1\",\"candidate_id\":\"cand_1\",\"report_id\":\"rep_1\",\"status\":\"completed\"}}}";
        var recorder = new StatusRecorder();
        // The Checkr signature is a lowercase hex HMAC-SHA256 of the body alone, keyed by the
        // configured API key.
        var signature = Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes("checkr_test"), Encoding.UTF8.GetBytes(body))).ToLowerInvariant();

        var unsigned = await Receiving(app, body, service: recorder).HandleCheckrWebhook();
        // Sixty-four zeros have the length of a hex SHA-256 digest, so the refusal rests on the
        // value and not the length.
        var forged = await Receiving(app, body, service: recorder, checkrSignature: new string('0', 64)).HandleCheckrWebhook();
        // Neither refused request may reach the payment service before the signed one is sent.
        Assert.Empty(recorder.Statuses);
        await Receiving(app, body, service: recorder, checkrSignature: signature).HandleCheckrWebhook();

        Assert.IsType<BadRequestObjectResult>(unsigned);
        Assert.IsType<BadRequestObjectResult>(forged);
        var status = Assert.Single(recorder.Statuses);
        Assert.Equal(("cand_1", "rep_1", (int)CheckrStatus.FormSubmitted), (status.CandidateId, status.ReferenceId, status.CheckrStatus));
    }
}
