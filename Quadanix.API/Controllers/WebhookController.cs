/*
 * Receives webhooks from Stripe and Checkr and checks each body's signature before acting on it.
 * Selected event types become checkrStatusModel records passed to the payment service's
 * AddCaregiverCheckrStatus. Stripe checkout sessions identify the caregiver through the
 * "caregiverid" metadata entry, and a completed payment also requests a Checkr invitation. Checkr
 * events identify the candidate by Checkr's candidate id instead. Unknown event types are written
 * to the console and still answered with 200.
 */
using Quadanix.Interface.Services.CaregiverService;
using Quadanix.Library.ViewModels.Checkr;
using Quadanix.Library.ViewModels.Stripe;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Stripe;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Quadanix.API.Controllers;

[ApiVersion("1.0")]
[Route("api/v{version:apiVersion}/[controller]")]
[ApiController]
public class WebhookController : ControllerBase
{
    /// <summary>
    /// Supplies StripeSettings:WebhookSecret and Checkr:ApiKey, read on every request.
    /// </summary>
    private readonly IConfiguration _configuration;
    private readonly ILogger<WebhookController> _logger;
    /// <summary>
    /// Receives every status record from both webhooks, plus the Checkr invitation request.
    /// </summary>
    private readonly IStripePaymentService _stripePaymentService;


    public WebhookController(IConfiguration configuration, ILogger<WebhookController> logger, IStripePaymentService stripePaymentService)
    {
        _configuration = configuration;
        _logger = logger;
        _stripePaymentService = stripePaymentService;
    }

    [HttpPost("HandleStripeWebhook")]
    public async Task<IActionResult> HandleStripeWebhook()
    {
        // The raw body text is kept as received because the Stripe signature is verified over
        // exactly this string.
        string json = await new StreamReader(HttpContext.Request.Body).ReadToEndAsync();

        // ConstructEvent throws StripeException when the Stripe-Signature header doesn't match the
        // secret or its timestamp is outside the allowed tolerance, and the catch below turns that
        // into a 400.
        try
        {
            // Validate the webhook event
            var stripeEvent = EventUtility.ConstructEvent(
                json,
                Request.Headers["Stripe-Signature"],
                _configuration["StripeSettings:WebhookSecret"]
            );

            // Handle the event based on its type
            switch (stripeEvent.Type)
            {
                // A paid checkout is recorded as PaymentCompleted under the Payment parent, with
                // the payment intent id as reference.
                case "checkout.session.completed":
                    var session = stripeEvent.Data.Object as Stripe.Checkout.Session;

                    // A missing "caregiverid" entry throws KeyNotFoundException and a malformed
                    // value makes Guid.Parse throw FormatException. Neither is a StripeException,
                    // so neither is caught by this action.
                    var metadata = session.Metadata;
                    var caregiverId = metadata["caregiverid"];

                    checkrStatusModel checkrStatus = new checkrStatusModel()
                    {
                        CaregiverId = Guid.Parse(caregiverId),
                        ReferenceId = session.PaymentIntentId,
                        CheckrStatus = (int)CheckrStatus.PaymentCompleted,
                        ParentCheckrStatus = (int)CheckrParentStatus.Payment
                    };

                    // The status is awaited before the invitation is requested, so an exception
                    // from it means no invitation is created.
                    await _stripePaymentService.AddCaregiverCheckrStatus(checkrStatus);
                    await _stripePaymentService.CreateCheckrinvitation(Guid.Parse(caregiverId));

                    break;

                // A failed asynchronous payment only records PaymentFailed under the Payment
                // parent; no invitation is requested.
                case "checkout.session.async_payment_failed":
                    var paymentFailedSession = stripeEvent.Data.Object as Stripe.Checkout.Session;

                    var failedMetadata = paymentFailedSession.Metadata;

                    var failedCaregiverId = failedMetadata["caregiverid"];

                    checkrStatusModel failedCheckrStatus = new checkrStatusModel()
                    {
                        CaregiverId = Guid.Parse(failedCaregiverId),
                        ReferenceId = paymentFailedSession.PaymentIntentId,
                        CheckrStatus = (int)CheckrStatus.PaymentFailed,
                        ParentCheckrStatus = (int)CheckrParentStatus.Payment
                    };

                    await _stripePaymentService.AddCaregiverCheckrStatus(failedCheckrStatus);

                    break;
                // Other Stripe event types change nothing but still get 200.
                default:
                    Console.WriteLine($"Unhandled event type: {stripeEvent.Type}");
                    break;
            }

            return Ok();
        }
        catch (StripeException ex)
        {
            // The Stripe exception message is returned in the 400 body.
            return BadRequest($"Webhook Error: {ex.Message}");
        }
    }

    /// <summary>
    /// The action accepts unauthenticated callers; within this action, the HMAC comparison below is
    /// the only check on the sender.
    /// </summary>
    [AllowAnonymous]
    [HttpPost("HandleCheckrWebhook")]
    public async Task<IActionResult> HandleCheckrWebhook()
    {
        string json = await new StreamReader(HttpContext.Request.Body).ReadToEndAsync();

        // Checkr signs each event with the HMAC-SHA256 of the body under the account's API key;
        // without a key no event is taken.
        var apiKey = _configuration["Checkr:ApiKey"];
        // The expected value is the lowercase hex of the HMAC and is compared byte by byte in
        // constant time. FixedTimeEquals returns false on a length mismatch, so a missing header
        // or uppercase hex gets a 400 before any parsing.
        if (string.IsNullOrEmpty(apiKey) || !CryptographicOperations.FixedTimeEquals(
                Encoding.ASCII.GetBytes(Convert.ToHexStringLower(HMACSHA256.HashData(Encoding.UTF8.GetBytes(apiKey), Encoding.UTF8.GetBytes(json)))),
                Encoding.ASCII.GetBytes(Request.Headers["X-Checkr-Signature"].ToString())))
        {
            return BadRequest("Webhook Error: invalid signature");
        }

        // Any exception from deserializing or handling is logged and answered with 500.
        try
        {
            // Deserialize JSON into the model
            var payload = JsonSerializer.Deserialize<CheckerWebhookResponseModel>(json);


            // A body of JSON null deserializes to null, skips the switch and falls through to the
            // final Ok.
            if (payload != null)
            {
                // Handle event based on type
                switch (payload.type)
                {
                    // Records InvitationSent under the CheckrInvitation parent, keyed by candidate
                    // id, with the invitation's report_id as reference.
                    case "invitation.created":
                        var invitationCreated = payload.data.@object;
                        string candidateIdICreated = invitationCreated.candidate_id;
                        checkrStatusModel checkrStatusModelICreated = new()
                        {
                            CandidateId = candidateIdICreated,
                            ReferenceId = invitationCreated.report_id,
                            CheckrStatus = (int)CheckrStatus.InvitationSent,
                            ParentCheckrStatus = (int)CheckrParentStatus.CheckrInvitation
                        };
                        await _stripePaymentService.AddCaregiverCheckrStatus(checkrStatusModelICreated);
                        break;

                    // Records FormSubmitted under the CheckrInvitation parent.
                    case "invitation.completed":
                        var invitationCompleted = payload.data.@object;
                        string candidateIdICompleted = invitationCompleted.candidate_id;
                        checkrStatusModel checkrStatusModelICompleted = new()
                        {
                            CandidateId = candidateIdICompleted,
                            ReferenceId = invitationCompleted.report_id,
                            CheckrStatus = (int)CheckrStatus.FormSubmitted,
                            ParentCheckrStatus = (int)CheckrParentStatus.CheckrInvitation
                        };
                        await _stripePaymentService.AddCaregiverCheckrStatus(checkrStatusModelICompleted);
                        break;

                    case "invitation.expired":
                        var invitationExpired = payload.data.@object;
                        // A record is written only when the status is "expired", and it goes under
                        // the UnderReview parent; any other status is acknowledged without one.
                        if (invitationExpired.status == "expired")
                        {
                        string candidateIdIExpired = invitationExpired.candidate_id;
                        checkrStatusModel checkrStatusModelIExpired = new()
                        {
                            CandidateId = candidateIdIExpired,
                            ReferenceId = invitationExpired.report_id,
                            CheckrStatus = (int)CheckrStatus.InvitationExpired,
                            ParentCheckrStatus = (int)CheckrParentStatus.UnderReview
                        };
                        await _stripePaymentService.AddCaregiverCheckrStatus(checkrStatusModelIExpired);
                        }
                        break;

                    case "report.updated":
                        var Reportupdated = payload.data.@object;
                        // Only a "pending" report is recorded, as UnderReview with Checkr's
                        // estimated completion time as ExpectedDate. The report's own id is the
                        // reference here, not report_id.
                        if (Reportupdated.status == "pending")
                        {
                            string candidateIdReportupdated = Reportupdated.candidate_id;
                            checkrStatusModel Reportupdatedmodel = new()
                            {
                                CandidateId = candidateIdReportupdated,
                                ReferenceId = Reportupdated.id,
                                CheckrStatus = (int)CheckrStatus.UnderReview,
                                ParentCheckrStatus = (int)CheckrParentStatus.CheckrInvitation,
                                ExpectedDate = Reportupdated.estimated_completion_time
                            };
                            await _stripePaymentService.AddCaregiverCheckrStatus(Reportupdatedmodel);
                        }
                        
                        break;

                    case "report.completed":
                        var Reportcompleted = payload.data.@object;
                        var result = Reportcompleted.result;
                        // A "clear" result becomes ReviewCompleted under the Completed parent,
                        // carrying completed_at. Any other result, null included, becomes
                        // VerificationFailed under CheckrInvitation without a completed date.
                        if (result == "clear")
                        {
                            string candidateIdReportcompleted = Reportcompleted.candidate_id;
                            checkrStatusModel Reportcompletedmodel = new()
                            {
                                CandidateId = candidateIdReportcompleted,
                                ReferenceId = Reportcompleted.id,
                                CheckrStatus = (int)CheckrStatus.ReviewCompleted,
                                ParentCheckrStatus = (int)CheckrParentStatus.Completed,
                                CompletedDate = Reportcompleted.completed_at

                            };
                            await _stripePaymentService.AddCaregiverCheckrStatus(Reportcompletedmodel);
                        }
                        else
                        {
                            string candidateIdReportcompleted = Reportcompleted.candidate_id;
                            checkrStatusModel Reportcompletedmodel = new()
                            {
                                CandidateId = candidateIdReportcompleted,
                                ReferenceId = Reportcompleted.id,
                                CheckrStatus = (int)CheckrStatus.VerificationFailed,
                                ParentCheckrStatus = (int)CheckrParentStatus.CheckrInvitation,

                            };
                            await _stripePaymentService.AddCaregiverCheckrStatus(Reportcompletedmodel);
                        }
                        
                        break;

                    case "report.suspended":
                        var Reportsuspended = payload.data.@object;
                        var Suspendedstatus = Reportsuspended.status;
                        // Only a report whose status is "suspended" is recorded, and its
                        // created_at becomes SuspendedDate.
                        if(Suspendedstatus == "suspended")
                        {
                            string candidateidReportsuspended = Reportsuspended.candidate_id;
                            checkrStatusModel Reportsuspendedmodel = new()
                            {
                                CandidateId = candidateidReportsuspended,
                                ReferenceId = Reportsuspended.id,
                                CheckrStatus = (int)CheckrStatus.Suspended,
                                ParentCheckrStatus = (int)CheckrParentStatus.CheckrInvitation,
                                SuspendedDate = Reportsuspended.created_at
                            };
                            await _stripePaymentService.AddCaregiverCheckrStatus(Reportsuspendedmodel);
                        }
                        break;

                    // Unknown Checkr event types are acknowledged with 200 without a status
                    // record.
                    default:
                        Console.WriteLine($"Unhandled event type: {payload.type}");
                        break;
                }

                // Respond back to Checkr
                return Ok();
            }

        }
        catch (Exception ex)
        {
            // Log errors for debugging
            _logger.LogError(ex, "Error handling Checkr webhook");
            // The exception message is sent back to the caller in the 500 body.
            return StatusCode(500, $"Webhook Error: {ex.Message}");
        }
        // Reached only when the payload deserialized to null.
        return Ok();
    }
}
