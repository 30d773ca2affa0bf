/*
 * Reschedules a client's meeting and reports the outcome as a response code and message. It first
 * loads the meeting for that client. When the caregiver's schedule type is Full_Time_Available, it
 * checks that the caregiver has an availability row for the new weekday. The stored procedure
 * `sp_RescheduleMeetingByClient` then validates and applies the change. Its ResultCode picks the
 * response. On success, a notification is stored and pushed to the caregiver, and a stored
 * notification goes to an agency admin when the caregiver's and client's agency lookups match.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.ClientRepository;
using Microsoft.Data.SqlClient;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Agency;
using Quadanix.Library.ViewModels.Meetings;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using static Quadanix.Library.Enumeration.Enums;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.ViewModels.Notification;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Quadanix.Repository.ClientRepository;

public partial class ClientRepository : IClientRepository
{
    /// <summary>
    /// Returns a ResponseViewModel rather than throwing, because any exception is caught and turned
    /// into a 500 response. `clientId` scopes the lookup, so only the client's own meeting can be
    /// rescheduled.
    /// </summary>
    public async Task<ResponseViewModel> RescheduleMeetingAsync(RescheduleMeetingRequestModel request, Guid clientId)
    {
        var response = new ResponseViewModel();
        try
        {
            // Caregiver and CaregiversDetails are loaded together because the availability branch
            // reads the schedule type from them. Filtering by ClientId means a meeting owned by
            // another client gives the same 404 as a missing one.
            var meeting = await _context.Meetings.Include(c => c.Caregiver).Include(c => c.Caregiver.CaregiversDetails).FirstOrDefaultAsync(m => m.Id == request.MeetingId && m.ClientId == clientId);
            if (meeting == null)
            {
                response.Code = StatusCodes.Status404NotFound;
                response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                response.Status = false;
                return response;
            }
            // Only an explicit true counts as independent; a null IsIndependent falls to the
            // associated branch.
            if (meeting.IsIndependent == true)
            {
                // The weekday check runs only for the Full_Time_Available independent schedule
                // type. If the caregiver has no details row, `?.` yields null, the comparison is
                // false and the check is skipped.
                if (meeting.Caregiver.CaregiversDetails.FirstOrDefault()?.IndependentScheduleType == (int)ScheduleType.Full_Time_Available)
                {
                    // DayOfWeek numbers Sunday as 0, so Sunday is remapped to 7 and the other days
                    // keep their numbers. For example, Sunday gives 7 and Wednesday gives 3.
                    var day = Convert.ToInt32(Convert.ToDateTime(request.StartTime).DayOfWeek) == 0 ? 7 : Convert.ToInt32(Convert.ToDateTime(request.StartTime).DayOfWeek);
                    // This only tests that an availability row exists for that day and profile
                    // type. It does not compare the requested start or end times against it.
                    var checkCaregiverAvail = _context.CaregiversAvailabilities.Any(x => x.CaregiverId == meeting.CaregiverId && x.Day == day && x.ProfileType == (byte)ProfileType.Independent);
                    if (!checkCaregiverAvail)
                    {
                        // An unavailable weekday is reported as 410. The message names the weekday
                        // as the DayOfWeek enum text.
                        response.Code = StatusCodes.Status410Gone;
                        response.Message = string.Format(CommonResources.UserNotAvailableOnSelectedDay, CommonResources.CaregiverText, Convert.ToDateTime(request.StartTime).DayOfWeek.ToString());
                        response.Status = false;
                        return response;
                    }
                }
            }
            else
            {
                // This is the same check as the independent branch, but it uses
                // AssociatedScheduleType and availability rows with the Associated profile type.
                if (meeting.Caregiver.CaregiversDetails.FirstOrDefault()?.AssociatedScheduleType == (int)ScheduleType.Full_Time_Available)
                {
                    var day = Convert.ToInt32(Convert.ToDateTime(request.StartTime).DayOfWeek) == 0 ? 7 : Convert.ToInt32(Convert.ToDateTime(request.StartTime).DayOfWeek);
                    var checkCaregiverAvail = _context.CaregiversAvailabilities.Any(x => x.CaregiverId == meeting.CaregiverId && x.Day == day && x.ProfileType == (byte)ProfileType.Associated);
                    if (!checkCaregiverAvail)
                    {
                        response.Code = StatusCodes.Status410Gone;
                        response.Message = string.Format(CommonResources.UserNotAvailableOnSelectedDay, CommonResources.CaregiverText, Convert.ToDateTime(request.StartTime).DayOfWeek.ToString());
                        response.Status = false;
                        return response;
                    }
                }
            }
            // These four values are all the procedure receives. The meeting-state rules are
            // decided inside the procedure, not in this method.
            SqlParameter[] sqlParameters = new SqlParameter[] {
                    new SqlParameter("@MeetingId", request.MeetingId),
                    new SqlParameter("@ClientId", clientId),
                    new SqlParameter("@StartTime", request.StartTime),
                    new SqlParameter("@EndTime", request.EndTime)
                    };
            DataSet ds = await DbHelper.GetDataSet("sp_RescheduleMeetingByClient", CommandType.StoredProcedure, sqlParameters, ConnectionString);
            // If the procedure returns no tables, none of the response fields are set here, and
            // the response goes back as constructed.
            if (ds.Tables.Count > 0)
            {
                // Only the first row of the first table is read, so the procedure is expected to
                // return at least one row.
                var result = ds.Tables[0].Rows[0];
                var status = Convert.ToInt32(result["ResultCode"]);
                // ResultCodes 0 to 7 are refusals, 8 is success, and any other value is treated as
                // a server error.
                switch (status)
                {
                    case 0:
                        response.Code = StatusCodes.Status404NotFound;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                        response.Status = false;
                        break;

                    case 1:
                        response.Code = StatusCodes.Status410Gone;
                        response.Message = CommonResources.AlreadyInProgress;
                        response.Status = false;
                        break;

                    case 2:
                        response.Code = StatusCodes.Status410Gone;
                        response.Message = CommonResources.MeetingCompleted;
                        response.Status = false;
                        break;
                    case 3:
                        response.Code = StatusCodes.Status410Gone;
                        response.Message = CommonResources.MeetingExpired;
                        response.Status = false;
                        break;

                    case 4:
                        response.Code = StatusCodes.Status410Gone;
                        // For code 4, the procedure also returns MeetingStatus. Its enum
                        // description is placed into the message to show which status blocks the
                        // reschedule.
                        response.Message = string.Format(CommonResources.CanNotReschedule, GlobalCode.GetEnumDescription<MeetingStatus>(Convert.ToInt32(result["MeetingStatus"])));
                        response.Status = false;
                        break;
                    case 5:
                        response.Code = StatusCodes.Status400BadRequest;
                        response.Status = false;
                        response.Message = CommonResources.Meetingdatepast;
                        break;

                    case 6:
                        response.Code = StatusCodes.Status409Conflict;
                        response.Message = CommonResources.Meetingalreadyrequested;
                        response.Status = false;
                        break;
                    case 7:
                        response.Status = false;
                        response.Code = StatusCodes.Status409Conflict;
                        response.Message = CommonResources.CaregiverHaveMeeting;
                        break;
                    // Code 8 means the reschedule was applied. The row also carries the names and
                    // caregiver id used for notifications. If CaregiverId does not parse as a
                    // Guid, Guid.Parse throws and the catch returns 500.
                    case 8:
                        var clientName = Convert.ToString(result["ClientName"]);
                        var caregiverName = Convert.ToString(result["CaregiverName"]);
                        var caregiverId = Guid.Parse(Convert.ToString(result["CaregiverId"]));
                        // This stores a notification for the caregiver with the new start time
                        // formatted as month/day/year and 24-hour time. If StartTime is null, that
                        // part of the text is empty.
                        await _notificationRepository.AddNotification(new NotificationRequest
                        {
                            NotificationType = (byte)UserType.Caregiver,
                            Title = NotificationMessageResources.MeetingRescheduled,
                            Message = string.Format(NotificationMessageResources.AgenctMeetResche, clientName, request.StartTime?.ToString("MM/dd/yyyy, HH:mm")),
                            CreatedBy = clientId,
                            UserId = caregiverId,
                            ScreenNavigation = "caregiver_meeting_details_view",
                            IsCreatedByMe = "false",
                            ModuleId = request.MeetingId
                        });
                        // The push payload repeats the stored notification's title, body, screen
                        // and meeting id, so opening it leads to the same meeting details view.
                        var payload = new FcmNotification()
                        {
                            Data = new NotificationParameters()
                            {
                                ScreenNavigation = "caregiver_meeting_details_view",
                                MeetingId = request.MeetingId.ToString(),
                                IsCreatedByMe = "false"
                            },
                            Notification = new NotificationMsgModel()
                            {
                                Title = NotificationMessageResources.MeetingRescheduled,
                                Body = string.Format(NotificationMessageResources.AgenctMeetResche, clientName, request.StartTime?.ToString("MM/dd/yyyy, HH:mm")),
                            }
                        };
                        // This pushes to the caregiver under the Meetings notification type, after
                        // the stored record was written.
                        await _notificationRepository.SendNotification(caregiverId, payload, (byte)NotificationType.Meetings, (byte)UserType.Caregiver);
                        var agencyId = _context.CaregiversAssociatedAgencies.Where(x => x.CaregiversId == (Guid?)caregiverId && x.ApprovalStatus == (byte)ApprovalStatus.Approve && x.Status == (byte)Status.Active).Select(x => x.AgencyId).FirstOrDefault();
                        var clientAgencyId = _context.ClientAssociatedAgencies.Where(x => x.ClientId == clientId && x.ApprovalStatus == (byte)ApprovalStatus.Approve && x.Status == (byte)Status.Active).Select(x => x.AgencyId).FirstOrDefault();
                        // The agency admin is notified only when both lookups give the same agency
                        // id.
                        if (agencyId == clientAgencyId)
                        {
                            // The admin role is found by a case-insensitive name match within the
                            // client's agency.
                            var agencyRole = _context.AgencyRoles.Where(x => x.RoleName.ToLower() == "admin" && x.Status == (byte)Status.Active && x.AgencyId == clientAgencyId).Select(x => x.Id).FirstOrDefault();
                            // This picks the first agency user who is flagged as agency admin and
                            // holds that role. That user's id is the recipient below.
                            var agentAdmin = _context.AgencyUsers.Where(x => x.AgencyId == clientAgencyId && x.IsAgencyAdmin == true && x.RoleId == agencyRole).Select(x => x.Id).FirstOrDefault();
                            // The agency admin gets a stored notification only; there is no push
                            // call for it.
                            _ = await _notificationRepository.AddNotification(new NotificationRequest()
                            {
                                NotificationType = (byte)UserType.Agency,
                                Title = NotificationMessageResources.MeetingRescheduled,
                                Message = string.Format(NotificationMessageResources.AgenMeetResc, clientName, caregiverName),
                                CreatedBy = clientId,
                                UserId = agentAdmin,
                                ModuleId = request.MeetingId,
                                ScreenNavigation = "/intro-meetings/view/"
                            });
                        }
                        // The success fields are set only after all notification calls finish. A
                        // failure in any of them skips this and ends in the catch.
                        response.Code = StatusCodes.Status200OK;
                        response.Status = true;
                        response.Message = CommonResources.Meetingrescheduled;
                        break;
                    // An unrecognised ResultCode gives a generic 500 with the common exception
                    // message.
                    default:
                        response.Code = StatusCodes.Status500InternalServerError;
                        response.Status = false;
                        response.Message = CommonResources.CommonException;
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            // Status is not assigned here, so it keeps whatever value it had before the exception.
            // The message carries the raw exception text.
            response.Code = StatusCodes.Status500InternalServerError;
            response.Message = "Error rescheduling meeting: " + ex.Message;
        }
        // This is the single exit for every path that did not return early.
        return response;
    }
}
