/*
 * Runs a caregiver's paid background check: it emails a Stripe Checkout payment link, creates or
 * re-sends a Checkr invitation, and records each step of the check through a stored procedure that
 * also drives in-app and push notifications. SendStripePaymentLinkViaEmail refuses when the
 * caregiver's status history already holds a payment-completed or review-completed entry. It
 * creates the Stripe product and price for the active package when neither id is stored yet, and
 * adds a status row only after the email is sent. CreateCheckrinvitation and
 * ResentCheckrInvitation build an invitation from the caregiver's candidate id, state code and
 * country code, then pass the result to AddCaregiverCheckrStatus, so invitation status writes and
 * notifications share one path. Each of the four operations catches exceptions, logs them and
 * returns a 500 response rather than throwing.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Checkr;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;
using Quadanix.Library.ViewModels.Stripe;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Stripe.Checkout;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using static Quadanix.Library.Resources.CommonResources;
using static Quadanix.Library.Resources.NotificationMessageResources;
using CreateCandidateResponse = Quadanix.Library.ViewModels.Checkr.CreateCandidateResponse;
using CreateInvitationRequest = Quadanix.Library.ViewModels.Checkr.CreateInvitationRequest;
using CreateInvitationResponse = Quadanix.Library.ViewModels.Checkr.CreateInvitationResponse;
using Session = Stripe.Checkout.Session;

namespace Quadanix.Repository.CaregiverRepository
{
    /// <summary>
    /// Mixes two storage paths: Entity Framework tracking through _context for caregiver, package
    /// and status entities, and a raw stored procedure call over ConnectionString for status
    /// updates coming from AddCaregiverCheckrStatus.
    /// </summary>
    public class StripePaymentRepository : IStripePaymentRepository
    {
        private readonly ILogger<StripePaymentRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Used only by the stored procedure call in AddCaregiverCheckrStatus, which runs outside
        /// the Entity Framework change tracker.
        /// </summary>
        private readonly string? ConnectionString;
        private readonly EmailHelper _mailHelper;
        private readonly CheckrHelper _checkrHelper;
        private readonly IWebHostEnvironment _hostingEnvironment;
        private readonly Interface.Repository.CommonRepository.ICommonRepository _commonRepository;
        private readonly Interface.Repository.NotificationRepository.INotificationRepository _notificationRepository;

        /// <summary>
        /// All collaborators arrive through dependency injection; the only work done here is
        /// resolving the connection string.
        /// </summary>
        public StripePaymentRepository(ILogger<StripePaymentRepository> logger, CheckrHelper checkrHelper, IWebHostEnvironment webHostEnvironment, QuadanixContext context, EmailHelper mailHelper, Interface.Repository.NotificationRepository.INotificationRepository notificationRepository, IConfiguration configuration, Interface.Repository.CommonRepository.ICommonRepository commonRepository)
        {
            _logger = logger;
            _context = context;
            _configuration = configuration;
            // A missing "DefaultConnection" entry makes construction throw, so the failure shows
            // up when the repository is resolved rather than on the first stored procedure call.
            ConnectionString = _configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException(nameof(ConnectionString));
            _mailHelper = mailHelper;
            _hostingEnvironment = webHostEnvironment;
            _checkrHelper = checkrHelper;
            _commonRepository = commonRepository;
            _notificationRepository = notificationRepository;
        }

        /// <summary>
        /// isResend only changes the status byte written to the new status row; the checks, product
        /// creation, checkout session and email are the same for a first send and a resend.
        /// </summary>
        public async Task<ResponseViewModel> SendStripePaymentLinkViaEmail(Guid caregiverId, bool isResend)
        {
            var response = new ResponseViewModel();

            try
            {
                // Get caregiver details from commonrepository
                CaregiverBasicViewModel caregiverDetail = await _commonRepository.GetCaregiverAsync(caregiverId, null);
                // Stops before any Stripe call, so no checkout session is created for an unknown
                // caregiver.
                if (caregiverDetail == null)
                {
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                    response.Code = 404;
                    response.Status = false;
                    return response;
                }
                // Builds a query over all of the caregiver's status rows; the ordering has no
                // effect on the two Any checks that follow, which scan the whole history.
                var pendingCheckr = _context.CaregiverCheckrBackgroundStatuses
                    .Where(c => c.CaregiverId == caregiverId)
                    .OrderByDescending(c => c.CreatedOn);

                if (pendingCheckr != null)
                {
                    // Review-completed is checked first, so a caregiver whose history holds both
                    // review-completed and payment-completed rows gets the already-verified
                    // message.
                    if (pendingCheckr.Any(x => x.Status == (byte)CheckrStatus.ReviewCompleted))
                    {
                        response.Message = CommonResources.AlreadyCheckrVerified;
                        response.Code = 400;
                        response.Status= false;
                        return response;
                    }

                    if (pendingCheckr.Any(x => x.Status == (byte)CheckrStatus.PaymentCompleted))
                    {
                        response.Message = CommonResources.AlreadyPaymentCompleted;
                        response.Code = 400;
                        response.Status = false;
                        return response;
                    }
                }

                // Send the email with the payment link so at first it create stripe payment link and then send.
                if (caregiverDetail.Email != null)
                {

                    // Takes the first active package; with several active packages, which one is
                    // chosen depends on the database's row order.
                    var checkrPackageDetails = _context.CheckrPackageDetails.FirstOrDefault(p => p.Status == (byte)Status.Active);

                    if(checkrPackageDetails == null) {

                        response.Message = string.Format(CommonResources.NotFound, "Checkr Package");
                        response.Code = 404;
                        response.Status = false;
                        return response;

                    }
                    var cardPriceId = checkrPackageDetails.StripePriceId;

                    var Url = string.Empty;

                    // A product is created only when both ids are empty; if just one of them is
                    // stored, cardPriceId keeps the stored StripePriceId value as it is.
                    if (string.IsNullOrEmpty(checkrPackageDetails.StripeProductId) && string.IsNullOrEmpty(checkrPackageDetails.StripePriceId))
                    {
                        // Create New checkr product with price
                        StripeProductRequest request = new StripeProductRequest
                        {
                            ProductName = checkrPackageDetails.PackageName,
                            Description = "Background check package: " + checkrPackageDetails.PackageName,
                            UnitAmount = (long)((checkrPackageDetails.Price ?? 0m) * 100)
                        };
                        var stripeProduct = StripeHelper.CreateStripeProduct(request);
                        if (stripeProduct == null)
                        {
                            response.Message = CommonResources.Err_CreatestripeProduct;
                            response.Code = 500;
                            response.Status = false;
                            return response;
                        }
                        // These assignments change a tracked entity, so the new ids are written
                        // only by the SaveChangesAsync call that runs after a successful email; if
                        // the email fails, the next call creates another product.
                        checkrPackageDetails.StripeProductId = stripeProduct.Id;
                        checkrPackageDetails.StripePriceId = stripeProduct.DefaultPriceId;
                        cardPriceId = stripeProduct.DefaultPriceId;
                    }

                    // Success and cancel URLs come from the first Settings row; when no row
                    // exists, both are passed on as empty strings.
                    var checkerPymentReq = _context.Settings.FirstOrDefault();

                    string successUrl = checkerPymentReq?.StripePaymentSuccessUrl ?? string.Empty;
                    string cancelUrl = checkerPymentReq?.StripePaymentfailUrl ?? string.Empty;

                    CreateCheckOutSessionURLRequest createCheckOutSessionURLRequest = new CreateCheckOutSessionURLRequest();
                    // The caregiver id goes into the checkout request as a string, along with the
                    // email and price id.
                    createCheckOutSessionURLRequest.CaregiverId = caregiverId.ToString();
                    createCheckOutSessionURLRequest.stripeSuccessUrl = successUrl;
                    createCheckOutSessionURLRequest.UserEmail = caregiverDetail.Email;
                    createCheckOutSessionURLRequest.cardPriceId = cardPriceId;
                    createCheckOutSessionURLRequest.stripeCancelUrl = cancelUrl;


                    var session = StripeHelper.CreateCheckoutSession(createCheckOutSessionURLRequest);

                    // When the session has no URL, Url stays empty, and the email is still sent
                    // with an empty #PaymentLink# placeholder.
                    if (!string.IsNullOrEmpty(session.Url))
                    {
                        Url = session.Url;
                    }



                    // Get email template and replace placeholders
                    var template = _mailHelper.ReadTemplateString(Path.Combine(_hostingEnvironment.WebRootPath, "Content", "EmailTemplates", "CaregiverPaymentLinkEmail"));
                    // Placeholders are replaced as literal text, so a template that spells a
                    // placeholder differently keeps it unreplaced in the sent body.
                    template = template.Replace("#UserName#", caregiverDetail.FirstName + " " + caregiverDetail.LastName);
                    // The price is written with decimal.ToString() in the current culture and with
                    // no currency symbol, so 29.99 appears as "29.99" under an en-US culture.
                    template = template.Replace("#Price#", (checkrPackageDetails.Price ?? 0).ToString());
                    template = template.Replace("#PaymentLink#", Url);

                    var mailRequest = new MailRequest
                    {
                        Subject = CommonResources.CheckrPaymentEmailSubject,
                        SendTo = new[] { caregiverDetail.Email },
                        Body = template
                    };

                    // The status row is tied to email delivery: a failed send leaves no new row
                    // and sets no message or code on the response.
                    bool isMailSent = await _mailHelper.SendEmailAsync(mailRequest);
                    if (isMailSent)
                    {
                        // The row stores the checkout session's PaymentIntentId as its reference;
                        // it is written with status byte 12 for a resend and 1 otherwise, and with
                        // ParentCheckrStatus 0.
                        _context.CaregiverCheckrBackgroundStatuses.Add(new CaregiverCheckrBackgroundStatus
                        {
                            Id = Guid.NewGuid(),
                            CaregiverId = caregiverId,
                            ReferenceId = session.PaymentIntentId,
                            CreatedOn = DateTime.UtcNow,
                            Status = isResend ? (byte)12 : (byte)1,
                            ParentCheckrStatus = 0
                        });
                        // Saves the new status row together with any Stripe product and price ids
                        // assigned to the tracked package above.
                        await _context.SaveChangesAsync();
                        response.Message = CommonResources.StripePaymentLinkSuccess;
                        response.Code = 200;
                        response.Status = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure in the lookups, the Stripe calls, the template read or the save ends
                // up here and returns 500.
                _logger.LogError(ex, "Error in SendStripePaymentLinkViaEmail");
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;
            }
            return response;
        }
        /// <summary>
        /// Add checkr status details for caregiver
        /// </summary>
        public async Task<ResponseViewModel> AddCaregiverCheckrStatus(checkrStatusModel req)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // Nullable inputs become DBNull.Value so the procedure receives SQL NULL;
                // ReferenceId, CheckrStatus and ParentCheckrStatus are passed as they are.
                SqlParameter[] sqlParameters = {
                    new SqlParameter("@CaregiverId", req.CaregiverId ?? (object)DBNull.Value),
                    new SqlParameter("@CandidateId", req.CandidateId ?? (object)DBNull.Value),
                    new SqlParameter("@ReferenceId", req.ReferenceId),
                    new SqlParameter("@CheckrStatus", req.CheckrStatus),
                    new SqlParameter("@ParentCheckrStatus", req.ParentCheckrStatus),
                    new SqlParameter("@InvitationExpiryDate", req.InvitationExpiryDate ?? (object)DBNull.Value),
                    new SqlParameter("@ExpectedDate", req.ExpectedDate ?? (object)DBNull.Value),
                    new SqlParameter("@CompletedDate", req.CompletedDate ?? (object)DBNull.Value),
                    new SqlParameter("@SuspendedDate", req.SuspendedDate ?? (object)DBNull.Value)
                };

                // The procedure's result set decides everything after this call: a StatusCode
                // column, plus the caregiver's id, name and access flags used for notifications.
                var dt = DbHelper.GetDataTable("sp_AddCaregiverCheckrStatus", CommandType.StoredProcedure, sqlParameters, ConnectionString);

                // An empty result means the procedure reported nothing, which is treated as a
                // server error rather than as a not-found.
                if (dt == null || dt.Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                    return response;
                }

                // A StatusCode above zero counts as success; zero or a negative value falls
                // through to the 404 branch at the end.
                int statusCode = dt.Rows[0].Field<int>("StatusCode");
                if (statusCode > 0)
                {
                    // Checkr's webhooks send only the candidate; the procedure resolves the caregiver.
                    req.CaregiverId ??= dt.Rows[0].Field<Guid?>("CaregiverId");
                    // Only CaregiverId and FullName are read as nullable; the three flag columns
                    // are read as non-nullable bool.
                    string? caregiverName = dt.Rows[0].Field<string?>("FullName");
                    bool? isIndependent = dt.Rows[0].Field<bool>("IsIndependentCaregiver");
                    var IsCheckerVerified = dt.Rows[0].Field<bool>("IsCheckerVerified");
                    bool IsAssociatedwithAnyAgency = dt.Rows[0].Field<bool>("IsAssociatedwithAnyAgency");
                    // Temporary access applies only to an independent caregiver who is already
                    // Checkr verified; for example, independent with verified false gives false.
                    bool hastempassignment = isIndependent == true ? IsCheckerVerified : false;
                    bool HasAppAccess = false;

                    // App access is granted by an agency link or by temporary access; with both
                    // false, notifications point to the agency listing screen instead of account
                    // settings.
                    if (IsAssociatedwithAnyAgency || hastempassignment)
                    {
                        HasAppAccess = true;

                    }
                    // Each branch below sends notifications for one status only; any other status
                    // value is recorded by the procedure and still returns 200, with no
                    // notifications sent.
                    if (req.CheckrStatus == (int)CheckrStatus.AwaitingForSubmission)
                    {
                        // The caregiver gets a stored in-app notification and a push carrying the
                        // same title and body, built from the FullName returned by the procedure.
                        await _notificationRepository.AddNotification(new NotificationRequest
                        {
                            NotificationType = 1,
                            Title = string.Format(NotificationMessageResources.BackgroundCheckInitiated, caregiverName),
                            Message = string.Format(NotificationMessageResources.BackgroudScreenProcess, caregiverName),
                            CreatedBy = req.CaregiverId.Value,
                            UserId = req.CaregiverId.Value,
                            IsCreatedByMe = "false",
                            ScreenNavigation = HasAppAccess ? "caregiver_account_settings_view" : "caregiver_agency_listing_view"

                        });
                        // The push data carries the app-access flag as the string "true" or
                        // "false", next to the same navigation target used for the stored
                        // notification.
                        await _notificationRepository.SendNotification(req.CaregiverId.Value, new FcmNotification
                        {
                            Data = new NotificationParameters
                            {
                                ScreenNavigation = HasAppAccess ? "caregiver_account_settings_view" : "caregiver_agency_listing_view",
                                IsCreatedByMe = "false",
                                Hasappacess = HasAppAccess ? "true" : "false"

                            },
                            Notification = new NotificationMsgModel
                            {
                                Title = string.Format(NotificationMessageResources.BackgroundCheckInitiated, caregiverName),
                                Body = string.Format(NotificationMessageResources.BackgroudScreenProcess, caregiverName)
                            }

                        }, 1, 1);
                    }
                    else if (req.CheckrStatus == (int)CheckrStatus.FormSubmitted)
                    {
                        // Finds the active system role named "admin", compared without case; when
                        // no such role exists, FirstOrDefaultAsync yields 0 and the user query
                        // filters on RoleId 0.
                        int roleID = await _context.AdminRoles.Where(r => r.RoleName.ToLower() == "admin" && r.Status == (byte)Status.Active && r.IsSystemRole == true).Select(r => r.Id).FirstOrDefaultAsync();
                        List<Guid> AminUserIds = await _context.AdminUsers.Where(u => u.RoleId == roleID && u.Status == (byte)Status.Active).Select(r => r.Id).ToListAsync();
                        // Each active admin gets a separate in-app notification, awaited one after
                        // another; no push is sent in this branch.
                        foreach (Guid id in AminUserIds)
                        {
                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = 2,
                                Title = string.Format(NotificationMessageResources.CareBackScreen, caregiverName),
                                Message = string.Format(NotificationMessageResources.BackScreenComplete, caregiverName),
                                CreatedBy = req.CaregiverId.Value,
                                UserId = id,
                                IsCreatedByMe = "false",
                                ScreenNavigation = "/caregiver"
                            });
                        }
                    }
                    else if (req.CheckrStatus == (int)CheckrStatus.ReviewCompleted)
                    {
                        // The same admin lookup as the form-submitted branch, repeated here so
                        // that admins are told the caregiver is verified.
                        var roleID = await _context.AdminRoles.Where(r => r.RoleName.ToLower() == "admin" && r.Status == (byte)Status.Active && r.IsSystemRole == true).Select(r => r.Id).FirstOrDefaultAsync();
                        List<Guid> AminUserIds = await _context.AdminUsers.Where(u => u.RoleId == roleID && u.Status == (byte)Status.Active).Select(r => r.Id).ToListAsync();
                        foreach (Guid id in AminUserIds)
                        {
                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = 2,
                                Title = string.Format(NotificationMessageResources.CaregiverVerified, caregiverName),
                                Message = string.Format(NotificationMessageResources.CareVerifiedMsg, caregiverName),
                                CreatedBy = req.CaregiverId.Value,
                                UserId = id,
                                IsCreatedByMe = "false",
                                ScreenNavigation = "/caregiver"
                            });
                        }

                        // After the admin notifications, the caregiver gets a stored approval
                        // notification and then a push; the title comes straight from the
                        // resource, with no name filled in.
                        await _notificationRepository.AddNotification(new NotificationRequest
                        {
                            NotificationType = 1,
                            Title = Backgroundcheckapproved,
                            Message = string.Format(BackApprovedMsg, caregiverName),
                            CreatedBy = req.CaregiverId.Value,
                            UserId = req.CaregiverId.Value,
                            IsCreatedByMe = "false",
                            ScreenNavigation = HasAppAccess ? "caregiver_account_settings_view" : "caregiver_agency_listing_view"

                        });
                        // The push repeats the stored approval title and body, using the same
                        // app-access navigation rule as the initiation push.
                        await _notificationRepository.SendNotification(req.CaregiverId.Value, new FcmNotification
                        {
                            Data = new NotificationParameters
                            {
                                ScreenNavigation = HasAppAccess ? "caregiver_account_settings_view" : "caregiver_agency_listing_view",
                                IsCreatedByMe = "false",
                                Hasappacess = HasAppAccess ? "true" : "false"

                            },
                            Notification = new NotificationMsgModel
                            {
                                Title = Backgroundcheckapproved,
                                Body = string.Format(BackApprovedMsg, caregiverName)
                            }

                        }, 1, 1);
                    }
                    else if (req.CheckrStatus == (int)CheckrStatus.VerificationFailed)
                    {
                        // A failed verification notifies only the active admins; the caregiver
                        // receives nothing from this method.
                        var roleID = await _context.AdminRoles.Where(r => r.RoleName.ToLower() == "admin" && r.Status == (byte)Status.Active && r.IsSystemRole == true).Select(r => r.Id).FirstOrDefaultAsync();
                        List<Guid> AminUserIds = await _context.AdminUsers.Where(u => u.RoleId == roleID && u.Status == (byte)Status.Active).Select(r => r.Id).ToListAsync();
                        foreach (Guid id in AminUserIds)
                        {
                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = 2,
                                Title = NotificationMessageResources.VerificationFailed,
                                Message = string.Format(NotificationMessageResources.BackCheckrFailedMsg, caregiverName),
                                CreatedBy = req.CaregiverId.Value,
                                UserId = id,
                                IsCreatedByMe = "false",
                                ScreenNavigation = "/caregiver"
                            });
                        }
                    }
                    // Success is reported once the procedure succeeds and the notifications for
                    // the matching branch have been awaited.
                    response.Message = CommonResources.CheckrStatusUpdated;
                    response.Code = 200;
                    response.Status = true;
                }
                else
                {
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                    response.Code = 404;
                    response.Status = false;
                }
            }
            catch (Exception ex)
            {
                // The whole request is serialized into the log message, so the failing status
                // input can be read from the log.
                this._logger.LogError(ex, "Error in AddCaregiverCheckrStatus Request : " + JsonConvert.SerializeObject(req));
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;
            }

            return response;
        }

        /// <summary>
        /// The caregiver must exist both through the common repository and in CaregiversDetails;
        /// either missing gives 404 before any Checkr call.
        /// </summary>
        public async Task<ResponseViewModel> CreateCheckrinvitation(Guid caregiverId)
        {
            var response = new ResponseViewModel();
            try
            {

                var caregiver = await _commonRepository.GetCaregiverAsync(caregiverId, null);

                if (caregiver == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                    return response;
                }
                var caregiverdetails = _context.CaregiversDetails.FirstOrDefault(s => s.CaregiverId == caregiverId);
                if (caregiverdetails == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                    return response;
                }

                // A candidate is created only once; its id is stored on the tracked details row,
                // so later invitations reuse the same candidate.
                if (String.IsNullOrEmpty(caregiverdetails.CheckerCandidateId))
                {
                    var candidateRequest = new CreateCandidateRequest
                    {
                        first_name = caregiver.FirstName,
                        last_name = caregiver.LastName,
                        email = caregiver.Email,
                        middle_name = caregiver.MiddleName ?? string.Empty,
                        no_middle_name = string.IsNullOrEmpty(caregiver.MiddleName) ? true : false
                    };

                    var candidateResponse = await _checkrHelper.CreateCandidateAsync(candidateRequest);
                    if (candidateResponse == null)
                    {
                        response.Status = false;
                        response.Code = 500;
                        response.Message = "Getting error while create checkr candidate";
                        return response;
                    }
                    // This id is persisted by the SaveChangesAsync at the end, which also runs
                    // when the invitation call fails, so a created candidate is kept either way.
                    caregiverdetails.CheckerCandidateId = candidateResponse.id;

                }

                var checkerpackage = _context.CheckrPackageDetails.FirstOrDefault(p => p.Status == (byte)Status.Active);

                // The state and country codes fall back to empty strings when the lookup row is
                // missing; the null check on caregiverdetails never fires at this point.
                var state = caregiverdetails == null ? string.Empty : _context.States.FirstOrDefault(x => x.StateId == caregiverdetails.StateId)?.StateCode ?? string.Empty;
                var country = caregiverdetails == null ? string.Empty : _context.Countries.FirstOrDefault(x => x.CountryId == caregiverdetails.CountryId)?.CountryCode ?? string.Empty;


                // A single work location built from the caregiver's own state and country is sent
                // with the invitation.
                List<Library.ViewModels.Checkr.WorkLocation> workLocations = new List<Library.ViewModels.Checkr.WorkLocation>();
                workLocations.Add(new Library.ViewModels.Checkr.WorkLocation
                {
                    state = state,
                    country = country
                });


                var invitationRequest = new CreateInvitationRequest
                {
                    candidate_id = caregiverdetails.CheckerCandidateId,
                    package = checkerpackage?.CheckrPackageName ?? "kare_package",
                    work_locations = workLocations
                };

                var invitationResponse = await _checkrHelper.CreateInvitationAsync(invitationRequest);

                if(invitationResponse!=null)
                {
                    // The invitation id and expiry go onto the tracked details row and are saved
                    // by the SaveChangesAsync below.
                    caregiverdetails.CheckerInvitationId = invitationResponse.id;
                    caregiverdetails.CheckerInvitationExpiryDate = Convert.ToDateTime(invitationResponse.expires_at);

                    // The status procedure's response replaces this method's response, so a
                    // not-found or error result from recording the status reaches the caller even
                    // though the invitation was created.
                    response = await this.AddCaregiverCheckrStatus(new checkrStatusModel
                    {
                        CaregiverId = caregiverId,
                        ReferenceId = invitationResponse.id,
                        CheckrStatus = (int)CheckrStatus.InvitationSent,
                        ParentCheckrStatus = (int)CheckrParentStatus.CheckrInvitation,
                        InvitationExpiryDate = Convert.ToDateTime(invitationResponse.expires_at)
                    });

                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = "Getting error while create checkr invitation";
                }

              

                // The status row has already been written by the stored procedure on its own
                // connection, so a failure here leaves that row in place while the invitation and
                // candidate ids stay unsaved.
                await _context.SaveChangesAsync();

            }
            catch (Exception ex)
            {
                // Checkr call failures, date conversion errors and save errors all return 500 from
                // here.
                _logger.LogError(ex, "Error in CreateCheckrinvitation");
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;


            }

            return response;
        }
	
		/// <summary>
		/// Unlike CreateCheckrinvitation, this uses CheckerCandidateId as stored and never creates
		/// a candidate, so the caregiver needs an earlier invitation for this to succeed.
		/// </summary>
		public async Task<ResponseViewModel> ResentCheckrInvitation(Guid caregiverId)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {

                // The details row is the only lookup; the common repository is not consulted here.
                var caregiverdetails = _context.CaregiversDetails.FirstOrDefault(s => s.CaregiverId == caregiverId);

                if (caregiverdetails == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                    return response;
                }

                var checkerpackage = _context.CheckrPackageDetails.FirstOrDefault(p => p.Status == (byte)Status.Active);


                // Rebuilds the work location the same way as the first invitation, with empty
                // codes when the state or country row is missing.
                var state = caregiverdetails == null ? string.Empty : _context.States.FirstOrDefault(x => x.StateId == caregiverdetails.StateId)?.StateCode ?? string.Empty;
                var country = caregiverdetails == null ? string.Empty : _context.Countries.FirstOrDefault(x => x.CountryId == caregiverdetails.CountryId)?.CountryCode ?? string.Empty;

                List<Library.ViewModels.Checkr.WorkLocation> workLocations = new List<Library.ViewModels.Checkr.WorkLocation>();
                workLocations.Add(new Library.ViewModels.Checkr.WorkLocation
                {
                    state = state,
                    country = country
                });

                // The package falls back to the same literal name as in the first invitation when
                // no active package exists.
                var invitationRequest = new CreateInvitationRequest
                {
                    candidate_id = caregiverdetails.CheckerCandidateId,
                    package = checkerpackage?.CheckrPackageName ?? "kare_package",
                    work_locations = workLocations
                };

                var invitationResponse = await _checkrHelper.CreateInvitationAsync(invitationRequest);

                if( invitationResponse != null)
                {
                    // The tracked details row is overwritten with the newest invitation id and
                    // expiry, replacing the previous invitation's values.
                    caregiverdetails.CheckerInvitationId = invitationResponse.id;
                    caregiverdetails.CheckerInvitationExpiryDate = Convert.ToDateTime(invitationResponse.expires_at);

                    // Records the resend with no InvitationExpiryDate, so the procedure receives
                    // NULL for it even though the new expiry is stored on the details row.
                    response = await this.AddCaregiverCheckrStatus(new checkrStatusModel
                    {
                        CaregiverId = caregiverdetails.CaregiverId,
                        ReferenceId = invitationResponse.id,
                        CheckrStatus = (int)CheckrStatus.InvitationResent,
                        ParentCheckrStatus = (int)CheckrParentStatus.CheckrInvitation,
                    });

                    // Unlike the first invitation, entity changes are saved only when the
                    // invitation succeeds, and only after the status row has been written by the
                    // procedure.
                    await _context.SaveChangesAsync();
                }
                else
                {
                    // A null invitation response leaves the details row unchanged and returns 500
                    // with a literal message.
                    response.Status = false;
                    response.Code = 500;
                    response.Message = "Getting error while create checkr invitation";
                }


            }
            catch (Exception ex)
            {
                // Any exception, including one from the nested AddCaregiverCheckrStatus call or
                // the save, is logged here and returned as 500.
                _logger.LogError(ex, "Error in ResentCheckrInvitation");
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;
            }

            return response;
        }
        
    }
}
