/*
 * Lets a client cancel or reschedule one of their meetings. Each method hands the change to a
 * stored procedure and turns the numeric ResultCode in its first result row into a
 * ResponseViewModel carrying an HTTP status code. On success the caregiver named in that row gets
 * a stored notification and a push message. When the caregiver and the client both belong to the
 * same approved, active agency, that agency's admin user also gets a stored notification.
 * Rescheduling first checks through EF that the meeting belongs to the client, and only then calls
 * the procedure.
 */
using Google.Apis.Util;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.MeetingRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Quadanix.Library.Resources;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Quadanix.Library.ViewModels.Client;
using System.Linq.Expressions;
using Quadanix.Library.ViewModels.Meetings;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
namespace Quadanix.Repository.ClientRepository
{
    public partial class ClientRepository : IClientRepository
    {
        /// <summary>
        /// Cancels a meeting on the client's behalf. The stored procedure does the state change and
        /// reports the outcome; this method maps that outcome to a response and sends the follow-up
        /// notifications.
        /// </summary>
        public async Task<ResponseViewModel> CancelMeetingAsync(Guid meetingId, Guid clientId, string? cancellationNote)
        {
            SqlParameter[] parameters = {
                    new SqlParameter("@MeetingId", meetingId),
                    new SqlParameter("@ClientId", clientId),
                    new SqlParameter("@CancellationNote", cancellationNote)
                };

            // Only the first table of the returned DataSet is read, and its ResultCode drives
            // every branch below.
            var dataSet = await DbHelper.GetDataSet("sp_CancelMeetingByClient", CommandType.StoredProcedure, parameters, ConnectionString);

            var result = new ResponseViewModel();

            // If the procedure returned no tables at all, the call falls through to the
            // InternalServerError response at the end.
            if (dataSet.Tables.Count > 0)
            {
                // Only the first row is read, so the procedure must return at least one row
                // whenever it returns a table.
                var row = dataSet.Tables[0].Rows[0];

                var statusCode = Convert.ToInt32(row["ResultCode"]);

                // Mapping for cancellation: 0 gives 404 NotFound; 1, 3 and 4 give 410 Gone with
                // the in-progress, completed and expired messages; 2 is success; any other value
                // gives 500.
                if (statusCode == 0)
                {
                    result.Code = (int)HttpStatusCode.NotFound;
                    result.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                    result.Status = false;
                    return result;
                }
                else if (statusCode == 1)
                {
                    result.Code = (int)HttpStatusCode.Gone;
                    result.Message = CommonResources.AlreadyInProgress;
                    result.Status = false;
                    return result;
                }
                else if (statusCode == 3)
                {
                    result.Code = (int)HttpStatusCode.Gone;
                    result.Message = CommonResources.MeetingCompleted;
                    result.Status = false;
                    return result;
                }
                else if (statusCode == 4)
                {
                    result.Code = (int)HttpStatusCode.Gone;
                    result.Message = CommonResources.MeetingExpired;
                    result.Status = false;
                    return result;
                }
                else if (statusCode == 2)
                {
                    // ClientName and CaregiverId are read only on success. If CaregiverId is
                    // DBNull, its ToString() is an empty string and Guid.Parse throws
                    // FormatException.
                    var clientName = row["ClientName"].ToString();
                    var caregiverId = Guid.Parse(row["CaregiverId"].ToString());
                    // Stored notification for the caregiver. The client is recorded as creator and
                    // the meeting id as ModuleId, so the notification links back to this meeting.
                    await _notificationRepository.AddNotification(new NotificationRequest()
                    {
                        NotificationType = (int)NotificationType.MeetingCanceled,
                        Title = NotificationMessageResources.MeetingCancel,
                        Message = string.Format(NotificationMessageResources.MeetingCancelled, clientName),
                        CreatedBy = clientId,
                        UserId = caregiverId,
                        ScreenNavigation = "caregiver_meeting_details_view",
                        IsCreatedByMe = "false",
                        ModuleId = meetingId

                    });

                    // The push payload repeats the stored notification's title, body and screen
                    // name, with the meeting id sent as a string in the data block.
                    var fcm = new FcmNotification();
                    var data = new NotificationParameters();
                    data.ScreenNavigation = "caregiver_meeting_details_view";
                    data.MeetingId = meetingId.ToString();
                    data.IsCreatedByMe = "false";
                    fcm.Data = data;
                    fcm.Notification = new NotificationMsgModel
                    {
                        Title = NotificationMessageResources.MeetingCancel,
                        Body = string.Format(NotificationMessageResources.MeetingCancelled, clientName)
                    };
                    // Pushes to the caregiver, passing the caregiver user type and the
                    // cancellation notification type.
                    await _notificationRepository.SendNotification(caregiverId, fcm, (int)NotificationType.MeetingCanceled, (int)UserType.Caregiver);

                    // Takes the caregiver's first approved, active agency. The null check below
                    // depends on this yielding null when no row matches. This query and the next
                    // run synchronously, unlike the awaited calls around them.
                    var caregiverAssociatedAgencies = _context.CaregiversAssociatedAgencies
                .Where(x => x.CaregiversId == caregiverId && x.ApprovalStatus == (int)ApprovalStatus.Approve && x.Status == (int)Status.Active)
                .Select(x => x.AgencyId).FirstOrDefault();

                    var agencyIdofClient = _context.ClientAssociatedAgencies
                       .Where(x => x.ClientId == clientId && x.ApprovalStatus == (int)ApprovalStatus.Approve && x.Status == (int)Status.Active)
                       .Select(x => x.AgencyId).FirstOrDefault();

                    // The agency admin is told only when the caregiver has an agency and it equals
                    // the client's. For example, caregiver agency A with client agency A notifies;
                    // client agency B, or no client agency, skips this block.
                    if (caregiverAssociatedAgencies != null && caregiverAssociatedAgencies == agencyIdofClient)
                    {
                        // Finds the active role named "admin" for the agency, comparing
                        // case-insensitively through ToLower. With no match, FirstOrDefault gives
                        // 0, and the user query then filters on RoleId 0.
                        int agencyRole = _context.AgencyRoles.Where(x => x.RoleName.ToLower() == "admin" && x.Status == (int)Status.Active && x.AgencyId == agencyIdofClient).Select(x => x.Id).FirstOrDefault();
                        // Picks the first agency user who is flagged as agency admin and holds
                        // that role. If none exists, AgencyUserId is Guid.Empty, and that value is
                        // still passed as UserId below.
                        Guid AgencyUserId = (from AU in _context.AgencyUsers
                                             where AU.AgencyId == agencyIdofClient && AU.IsAgencyAdmin == true && AU.RoleId == agencyRole
                                             select AU.Id).FirstOrDefault();
                        // The caregiver is fetched only to put the caregiver's full name into the
                        // agency message.
                        var caregiver = await _commonRepository.GetCaregiverAsync(caregiverId, null);
                        // The agency gets only a stored notification, not a push. It uses the
                        // Matching type and a web route as its screen navigation.
                        await _notificationRepository.AddNotification(new NotificationRequest()
                        {
                            NotificationType = (int)NotificationType.Matching,
                            Title = NotificationMessageResources.MeetingCancel,
                            Message = string.Format(NotificationMessageResources.AgencyMeetCancel, clientName, caregiver.CaregiverFullName),
                            CreatedBy = clientId,
                            UserId = AgencyUserId,
                            ModuleId = meetingId,
                            ScreenNavigation = "/intro-meetings/view/"
                        });
                    }
                    // Success is returned only after all notifications have been awaited; an
                    // exception from any of them propagates instead.
                    result.Code = (int)HttpStatusCode.OK;
                    result.Message = CommonResources.Meetingcancelled;
                    result.Status = true;
                    return result;
                }
                else
                {
                    // Any ResultCode not handled above is reported as a generic server error.
                    result.Code = (int)HttpStatusCode.InternalServerError;
                    result.Message = CommonResources.CommonException;
                    result.Status = false;
                    return result;
                }
            }
            else
            {
                // Reached when the DataSet has no tables.
                result.Code = (int)HttpStatusCode.InternalServerError;
                result.Message = CommonResources.CommonException;
                result.Status = false;
                return result;
            }
        }

        /// <summary>
        /// Reschedules a client's meeting to a new date and time slot. It first checks ownership
        /// through EF, then delegates the change to a stored procedure and notifies as the cancel
        /// path does.
        /// </summary>
        public async Task<ResponseViewModel> RescheduleMeeting(RescheduleMeetingRequestModel request, Guid clientId)
        {
            // The catch below only rethrows, so every exception reaches the caller with its
            // original stack trace.
            try
            {
                // The meeting must match both the requested id and this client. Otherwise the
                // procedure is never called and the else branch returns 404.
                var meeting = await _context.Meetings.Where(x => x.Id == request.MeetingId && x.ClientId == clientId).FirstOrDefaultAsync();
                if (meeting != null)
                {
                    // RescheduleBy is fixed to the client user type, so the procedure records who
                    // asked for the change. The date, time slot and reason come straight from the
                    // request.
                    SqlParameter[] parameters = {
                        new SqlParameter("@MeetingId", request.MeetingId),
                        new SqlParameter("@RescheduleBy", (int)UserType.Client),
                        new SqlParameter("@RescheduleDate", request.Date),
                        new SqlParameter("@TimeSlot", request.TimeSlot),
                        new SqlParameter("@ReschedulReason", request.ReschedulingReason),
                    };

                    // Same contract as the cancel path: one table whose first row holds ResultCode
                    // and, on success, ClientName and CaregiverId.
                    var dataSet = await DbHelper.GetDataSet("sp_RescheduleMeeting", CommandType.StoredProcedure, parameters, ConnectionString);

                    var result = new ResponseViewModel();

                    // If the procedure returned no tables, the method returns the
                    // InternalServerError response at the end.
                    if (dataSet.Tables.Count > 0)
                    {
                        var row = dataSet.Tables[0].Rows[0];

                        // Mapping for rescheduling: 0 gives 404; 1, 3, 4, 5 and 7 give 410 Gone
                        // with the in-progress, completed, cancelled-by-caregiver,
                        // cancelled-by-client and no-show messages. 2 is success, and any other
                        // value, such as 6, gives 500. Code 4 maps to a different message here
                        // than in the cancel path.
                        var statusCode = Convert.ToInt32(row["ResultCode"]);

                        if (statusCode == 0)
                        {
                            result.Code = (int)HttpStatusCode.NotFound;
                            result.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                            result.Status = false;
                            return result;
                        }
                        else if (statusCode == 1)
                        {
                            result.Code = (int)HttpStatusCode.Gone;
                            result.Message = CommonResources.AlreadyInProgress;
                            result.Status = false;
                            return result;
                        }
                        else if (statusCode == 3)
                        {
                            result.Code = (int)HttpStatusCode.Gone;
                            result.Message = CommonResources.MeetingCompleted;
                            result.Status = false;
                            return result;
                        }
                        else if (statusCode == 4)
                        {
                            result.Code = (int)HttpStatusCode.Gone;
                            result.Message = CommonResources.MeetingCancelledByCaregiver;
                            result.Status = false;
                            return result;
                        }
                        else if (statusCode == 5)
                        {
                            result.Code = (int)HttpStatusCode.Gone;
                            result.Message = CommonResources.MeetingCancelledByClient;
                            result.Status = false;
                            return result;
                        }
                        else if (statusCode == 7)
                        {
                            result.Code = (int)HttpStatusCode.Gone;
                            result.Message = CommonResources.MeetingIsMarkedasNoshow;
                            result.Status = false;
                            return result;
                        }
                        else if (statusCode == 2)
                        {
                            // If CaregiverId is DBNull, Guid.Parse receives an empty string and
                            // throws, which the catch rethrows.
                            var clientName = row["ClientName"].ToString();
                            var caregiverId = Guid.Parse(row["CaregiverId"].ToString());

                            // The caregiver's stored notification uses the rescheduled type, and
                            // its screen name comes from the ScreenName constant rather than a
                            // literal.
                            await _notificationRepository.AddNotification(new NotificationRequest()
                            {
                                NotificationType = (int)NotificationType.MeetingRescheduled,
                                Title = NotificationMessageResources.MeetingScheduled,
                                Message = string.Format(NotificationMessageResources.MeetingShecduled, clientName),
                                CreatedBy = clientId,
                                UserId = caregiverId,
                                ScreenNavigation = ScreenName.CareGiverMeetingView,
                                IsCreatedByMe = "false",
                                ModuleId = request.MeetingId

                            });
                            // Builds the push payload with the same title, body and screen as the
                            // stored notification, plus the meeting id as a string.
                            var fcm = new FcmNotification();
                            var data = new NotificationParameters();
                            data.ScreenNavigation = ScreenName.CareGiverMeetingView;
                            data.MeetingId = request.MeetingId.ToString();
                            data.IsCreatedByMe = "false";
                            fcm.Data = data;
                            fcm.Notification = new NotificationMsgModel
                            {
                                Title = NotificationMessageResources.MeetingScheduled,
                                Body = string.Format(NotificationMessageResources.MeetingShecduled, clientName)
                            };
                            // Push goes to the caregiver only; the client who made the change is
                            // not notified here.
                            await _notificationRepository.SendNotification(caregiverId, fcm, (int)NotificationType.MeetingRescheduled, (int)UserType.Caregiver);

                            // Same agency matching as the cancel path: the first approved, active
                            // agency of each side, compared below.
                            var caregiverAssociatedAgency = _context.CaregiversAssociatedAgencies
                    .Where(x => x.CaregiversId == caregiverId && x.ApprovalStatus == (int)ApprovalStatus.Approve && x.Status == (int)Status.Active)
                    .Select(x => x.AgencyId).FirstOrDefault();

                            var clientAgencyId = _context.ClientAssociatedAgencies
                .Where(x => x.ClientId == clientId && x.ApprovalStatus == (int)ApprovalStatus.Approve && x.Status == (int)Status.Active)
                .Select(x => x.AgencyId).FirstOrDefault();

                            // The admin is notified only when both sides resolve to the same
                            // non-null agency id.
                            if (caregiverAssociatedAgency != null && caregiverAssociatedAgency == clientAgencyId)
                            {
                                // RoleName is lowercased before the comparison, so this matches
                                // only when Roles.Admin equals the lowercased name. With no match,
                                // agencyRole is 0.
                                int agencyRole = _context.AgencyRoles.Where(x => x.RoleName.ToLower() == Roles.Admin && x.Status == (int)Status.Active && x.AgencyId == clientAgencyId).Select(x => x.Id).FirstOrDefault();
                                // With no matching admin user, AgencyUserId falls back to
                                // Guid.Empty, and the notification below is still added with it.
                                Guid AgencyUserId = (from AU in _context.AgencyUsers
                                                     where AU.AgencyId == clientAgencyId && AU.IsAgencyAdmin == true && AU.RoleId == agencyRole
                                                     select AU.Id).FirstOrDefault();
                                // Loaded only for the caregiver's full name in the agency message.
                                var caregiver = await _commonRepository.GetCaregiverAsync(caregiverId, null);
                                await _notificationRepository.AddNotification(new NotificationRequest()
                                {
                                    NotificationType = (int)NotificationType.Matching,
                                    Title = NotificationMessageResources.MeetingScheduled,
                                    Message = string.Format(NotificationMessageResources.AgencyMeetRescheduled, clientName, caregiver.CaregiverFullName),
                                    CreatedBy = clientId,
                                    UserId = AgencyUserId,
                                    ScreenNavigation = "/intro-meetings/view/",
                                    ModuleId = request.MeetingId
                                });
                            }
                            // Returned once the caregiver and any agency notifications have been
                            // awaited.
                            result.Code = (int)HttpStatusCode.OK;
                            result.Message = CommonResources.MeetingRescheduled;
                            result.Status = true;
                            return result;
                        }
                        else
                        {
                            // Any ResultCode not mapped above ends here as a generic server error.
                            result.Code = (int)HttpStatusCode.InternalServerError;
                            result.Message = CommonResources.CommonException;
                            result.Status = false;
                            return result;
                        }
                    }
                    else
                    {
                        // Reached when the DataSet has no tables.
                        result.Code = (int)HttpStatusCode.InternalServerError;
                        result.Message = CommonResources.CommonException;
                        result.Status = false;
                        return result;
                    }
                }
                else
                {
                    // A meeting that does not exist or belongs to another client gets the same 404
                    // as ResultCode 0, so the two cases look the same to the caller.
                    return new ResponseViewModel
                    {
                        Code = (int)HttpStatusCode.NotFound,
                        Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText),
                        Status = false
                    };
                }


            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace, so the caller sees the exception
                // exactly as it was raised.
                throw;
            }
        }
    }

}
