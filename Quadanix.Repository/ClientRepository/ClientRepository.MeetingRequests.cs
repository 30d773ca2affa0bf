/*
 * Creates client introduction meetings, sets favourite caregivers and lists a client's requested
 * meetings, all as ResponseViewModel results carrying a status, an HTTP-style code, a message and
 * data. Meeting creation first checks caregiver availability through the EF context _context. It
 * then calls a stored procedure through DbHelper.GetDataSet with ConnectionString, maps its result
 * code to a response, and on success records notifications and pushes one through
 * _notificationRepository. Listing calls a second stored procedure and builds view models from its
 * five result tables. Favourites go only through _context, while the create and list methods catch
 * every exception, log it with _logger and answer 500.
 */
using Google.Apis.Logging;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Agency;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Meetings;
using Quadanix.Library.ViewModels.Notification;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Data;
using System.Linq;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Transactions;
#nullable disable
namespace Quadanix.Repository.ClientRepository
{
    public partial class ClientRepository : IClientRepository
    {

        /// <summary>
        /// Runs in three stages: a day-availability check that may return early, the stored
        /// procedure that validates and inserts the meeting, and, on success, caregiver and
        /// possibly agency-admin notifications. The caller's userId is sent to the procedure as the
        /// client.
        /// </summary>
        public async Task<ResponseViewModel> CreateMeetingDirectly(CreateMeetingRequest request, Guid userId)
        {
            ResponseViewModel response = new ();
            try
            {
                // When no details row exists for the caregiver, the whole availability check is
                // skipped and the request still goes to the stored procedure.
                var caregiverDetails = _context.CaregiversDetails.Where(x => x.CaregiverId == request.CaregiverId).FirstOrDefault();
                if (caregiverDetails != null)
                {
                    // Renumbers DayOfWeek so the week runs Monday = 1 to Sunday = 7, the scale
                    // compared with CaregiversAvailabilities.Day. A start time on a Sunday
                    // (DayOfWeek 0) gives 7, and on a Wednesday (3) gives 3.
                    int day = Convert.ToInt32(Convert.ToDateTime(request.StartTime).DayOfWeek == 0 ? 7 : Convert.ToInt32(Convert.ToDateTime(request.StartTime).DayOfWeek));
                    // IsIndependent picks both the schedule-type column and the ProfileType used
                    // to filter availability rows. An independent request only looks at
                    // independent availability, and the associated path only at associated
                    // availability.
                    if (request.IsIndependent)
                    {
                        // Only a Full_Time_Available schedule is checked against per-day rows, and
                        // any other schedule type passes with no availability lookup.
                        if (caregiverDetails.IndependentScheduleType == (int)(ScheduleType.Full_Time_Available))
                        {
                            if (!_context.CaregiversAvailabilities.Any(x => x.CaregiverId == request.CaregiverId && x.Day == day && x.ProfileType == (int)ProfileType.Independent))
                            {
                                // Returns 410 with the weekday name in the message before anything
                                // is written.
                                response.Code = 410;
                                response.Message = string.Format(CommonResources.UserNotAvailableOnSelectedDay, CommonResources.CaregiverText, Convert.ToDateTime(request.StartTime).DayOfWeek.ToString());
                                response.Status = false;
                                return response;
                            }
                        }
                    }
                    else
                    {
                        if (caregiverDetails.AssociatedScheduleType == (int)(ScheduleType.Full_Time_Available))
                        {
                            // Same check as the independent branch, but against rows with the
                            // Associated profile type.
                            if (!_context.CaregiversAvailabilities.Any(x => x.CaregiverId == request.CaregiverId && x.Day == day && x.ProfileType == (int)ProfileType.Associated))
                            {
                                response.Code = 410;
                                response.Message = string.Format(CommonResources.UserNotAvailableOnSelectedDay, CommonResources.CaregiverText, Convert.ToDateTime(request.StartTime).DayOfWeek.ToString());
                                response.Status = false;
                                return response;
                            }
                        }
                    }

                }
                // Notes falls back to DBNull.Value so that a null note is sent to the procedure as
                // SQL NULL.
                SqlParameter[] parameters = new SqlParameter[]
                {
                    new SqlParameter("@ClientId",userId),
                    new SqlParameter("@CaregiverId",request.CaregiverId),
                    new SqlParameter("@StartTime",request.StartTime),
                    new SqlParameter("@EndTime",request.EndTime),
                    new SqlParameter("@Notes",request.Notes ?? (object)DBNull.Value),
                    new SqlParameter("@IsCreatedByIndependent",request.IsIndependent)
                };
                // Only row 0 of table 0 is read, and it must carry a ResultCode column. An empty
                // first table makes Rows[0] throw, and the catch turns that into a 500.
                DataSet ds = await DbHelper.GetDataSet("sp_CreateMeetingByClient", CommandType.StoredProcedure, parameters, ConnectionString);
                if (ds.Tables.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    int resultCode = Convert.ToInt32(dr["ResultCode"]);

                    // Result codes map to HTTP codes. Time problems give 400, an existing request
                    // or a busy caregiver gives 409, and a missing client or caregiver agency link
                    // gives 404. Each of these returns at once without sending any notification.
                    if (resultCode == (int)ResultCode.EndTimeGreaterThanStart)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status400BadRequest;
                        response.Message = CommonResources.EndTimeGreaterThanStart;
                        return response;
                    }
                    else if (resultCode == (int)ResultCode.DatePast)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status400BadRequest;
                        response.Message = CommonResources.Meetingdatepast;
                        return response;
                    }
                    else if (resultCode == (int)ResultCode.MeetingExits)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status409Conflict;
                        response.Message = CommonResources.Meetingalreadyrequested;
                        return response;
                    }
                    else if (resultCode == (int)ResultCode.CaregiverHaveMeeting)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status409Conflict;
                        response.Message = CommonResources.CaregiverHaveMeeting;
                        return response;
                    }
                    else if (resultCode == (int)ResultCode.CaregiverNotAssociateWithClientAgency)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status404NotFound;
                        response.Message = CommonResources.CaregiverNotAssociatedWithClientAgency;
                        return response;
                    }
                    else if (resultCode == (int)ResultCode.ClientNotAssociatedWithAgency)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status404NotFound;
                        response.Message = CommonResources.ClientNotAssociatedWithAgency;
                        return response;
                    }
                    else if (resultCode == (int)ResultCode.Success)
                    {
                        // The success row must also carry MeetingId, ClientName and CaregiverName.
                        // A malformed MeetingId makes Guid.Parse throw after the procedure has
                        // run, so the caller gets a 500.
                        var meetingId = Guid.Parse(dr["MeetingId"].ToString());
                        var clientName = dr["ClientName"]?.ToString();
                        var caregiverName = dr["CaregiverName"]?.ToString();
                        //notification 
                        await _notificationRepository.AddNotification(new NotificationRequest
                        {
                            NotificationType = (byte)NotificationType.ClientNewMeetingRequest,
                            Title = NotificationMessageResources.NewIntroductionMeetingRequest,
                            Message = string.Format(NotificationMessageResources.NewIntdMeetingRequest, clientName),
                            CreatedBy = userId,
                            UserId = request.CaregiverId,
                            ScreenNavigation = "caregiver_meeting_details_view",
                            IsCreatedByMe = "false",
                            ModuleId = meetingId
                        });

                        //sendnotification

                        FcmNotification fcm = new FcmNotification
                        {
                            Data = new NotificationParameters
                            {
                                ScreenNavigation = "caregiver_meeting_details_view",
                                MeetingId = meetingId.ToString(),
                                IsCreatedByMe = "false",
                            },
                            Notification = new NotificationMsgModel
                            {
                                Title = NotificationMessageResources.NewIntroductionMeetingRequest,
                                Body = string.Format(NotificationMessageResources.NewIntdMeetingRequest, clientName)
                            }
                        };

                        // The push message reuses the in-app title, body and screen route, and
                        // adds the meeting id as data. The device and user types are passed as
                        // integer casts of the enums.
                        await _notificationRepository.SendNotification(request.CaregiverId, fcm, (int)DeviceType.iOS, (int)UserType.Caregiver);

                        // Associated requests only: the agency admin is told about the meeting
                        // when the procedure's agency matches the client's first approved, active
                        // agency.
                        if (!request.IsIndependent)
                        {
                            //notification for agency admin
                            var clientAgencyId = _context.ClientAssociatedAgencies
                           .Where(x => x.ClientId == userId && x.ApprovalStatus == (int)ApprovalStatus.Approve && x.Status == (int)Status.Active)
                           .Select(x => x.AgencyId).FirstOrDefault();
                            // A NULL AgencyAdminId becomes Guid.Empty, but AgencyId is parsed
                            // without a null check, so a NULL there throws and the caller gets a
                            // 500.
                            var agencyAdminId = dr["AgencyAdminId"] == DBNull.Value ? Guid.Empty : Guid.Parse(dr["AgencyAdminId"].ToString());
                            var meetingAgencyId = Guid.Parse(dr["AgencyId"].ToString());
                            // FirstOrDefault yields the default id when the client has no approved
                            // active agency. The Guid.Empty test keeps an empty agency from both
                            // sides from counting as a match.
                            if (meetingAgencyId == clientAgencyId && meetingAgencyId != Guid.Empty)
                            {
                                await _notificationRepository.AddNotification(new NotificationRequest
                                {

                                    NotificationType = (byte)NotificationType.AgencyAdminNewMeeting,
                                    Title = NotificationMessageResources.NewIntrMeetingScheduled,
                                    Message = string.Format(NotificationMessageResources.AgencyMeetScheduled, clientName, caregiverName),
                                    CreatedBy = userId,
                                    UserId = agencyAdminId,
                                    ModuleId = meetingId,
                                    ScreenNavigation = "/intro-meetings/view/",
                                });
                            }

                        }
                        // The response data holds only the new meeting id.
                        response.Status = true;
                        response.Code = StatusCodes.Status200OK;
                        response.Data = new
                        {
                            MeetingId = meetingId,
                        };
                        response.Message = string.Format(CommonResources.AddedSuccessfully, CommonResources.MeetingRequest);
                        return response;
                    }
                }

            }
            catch (Exception ex)
            {
                // The same 500 response covers any exception in this method, including failures in
                // the notification calls after the meeting was created.
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.CommonException;
                _logger.LogError(ex, "CreateMeetingDirectly : Error occurred while creating meeting directly for client with id {ClientId}",
                    userId);
            }
            // Reached after a catch, or when the procedure returns no tables or a result code none
            // of the branches handle. In the last two cases the response has had no status, code
            // or message set here.
            return response;
        }
        /// <summary>
        /// Upserts the favourite flag for the pair (client, caregiver). An existing row is updated
        /// in either direction. A missing row is created only when favouriting, and unfavouriting a
        /// caregiver who was never favourited gives 404. There is no try/catch, so lookup or save
        /// exceptions reach the caller.
        /// </summary>
        public async Task<ResponseViewModel> SetFavoriteCaregiver(CaregiverFavoriteRequest request, Guid userId)
        {
            var response = new ResponseViewModel();
            var favorite = _context.ClientFavouriteCaregivers
                .FirstOrDefault(x => x.CaregiverId == request.CaregiverId && x.ClientId == userId);

            if (favorite != null)
            {
                // The row is kept even when unfavouriting, so later toggles update it rather than
                // insert again.
                favorite.IsFavorite = request.IsFavorite;
                await _context.SaveChangesAsync();
                response.Status = true;
                response.Code = StatusCodes.Status200OK;
                response.Message = request.IsFavorite ? CommonResources.Caregiverfavorited : CommonResources.Caregiverunfavorited;
                // Data returns the favourite row's Id so the caller can refer to that record.
                response.Data = new { ClientFavoritesCaregiverId = favorite.Id };
            }
            else
            {
                if (request.IsFavorite)
                {
                    var newFav = new ClientFavouriteCaregiver
                    {
                        ClientId = userId,
                        CaregiverId = request.CaregiverId,
                        IsFavorite = true
                    };
                    _context.ClientFavouriteCaregivers.Add(newFav);
                    await _context.SaveChangesAsync();
                    response.Status = true;
                    response.Code = StatusCodes.Status200OK;
                    response.Message = CommonResources.Caregiverfavorited;
                    // newFav.Id is read after SaveChangesAsync, when EF has filled in any
                    // store-generated key.
                    response.Data = new { ClientFavoritesCaregiverId = newFav.Id };
                }
                else
                {
                    // No row is created for an unfavourite request, so nothing is saved.
                    response.Status = false;
                    response.Code = StatusCodes.Status404NotFound;
                    response.Message = CommonResources.Cannotunfavoritecaregiver;
                }
            }

            return response;
        }
        /// <summary>
        /// Pages the client's requested meetings through one stored procedure. Meetings, notes, the
        /// looking-for-caregiver flag, the total count and the schedule dates come back as separate
        /// tables and are joined in memory.
        /// </summary>
        public async Task<ResponseViewModel> GetRequestMeetingsListAsync(UserMeetingRequestedRequestModel request, Guid clientId)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                var parameters = new[]
               {
                      new SqlParameter("@ClientId", clientId),
                      new SqlParameter("@StartDateTime",request.StartDateTime),
                      new SqlParameter("@EndDateTime",request.EndDateTime),
                      new SqlParameter("@MeetingRequestType",request.MeetingRequestType),
                      new SqlParameter("@CustomSearch",request.CustomSearch ?? (object)DBNull.Value),
                      new SqlParameter("@Page",request.Page),
                      new SqlParameter("@PageSize",request.PageSize),
                };

                // Tables are read by position: 0 meetings, 1 notes, 2 a one-cell flag, 3 a
                // one-cell total, 4 schedule dates. A result set with fewer tables throws on
                // indexing and gives a 500.
                var ds = await DbHelper.GetDataSet("sp_GetClientRequestMeetingsList", CommandType.StoredProcedure, parameters, ConnectionString);
                var meetingDt = ds.Tables[0];
                var notesDt = ds.Tables[1];
                var canSendRequest = ds.Tables[2];
                var totalCount = ds.Tables[3];

                // Field<DateTime> requires every ScheduleDates value to be non-null, because a
                // DBNull there throws.
                var scheduleDates = ds.Tables[4].AsEnumerable()
                    .Select(row => row.Field<DateTime>("ScheduleDates"))
                    .ToList();
                // The nullable flag columns use "as bool?", so DBNull becomes null. AvailableHours
                // maps DBNull to null explicitly. CaregiverId and ScheduleType go through string
                // conversions, which throw on a NULL column because DBNull converts to an empty
                // string.
                var result = meetingDt.AsEnumerable().Select(row => new UsersMeetingViewModel
                {
                    MeetingId = row.Field<Guid>("MeetingId"),
                    OtherPartyName = row["OtherPartyName"]?.ToString(),
                    MeetingStatus = Convert.ToByte(row["MeetingStatus"]),
                    StartTime = Convert.ToDateTime(row["StartDateTime"]),
                    EndTime = Convert.ToDateTime(row["EndDateTime"]),
                    IntroNotes = row["Note"]?.ToString(),
                    IsCreatedByMe = Convert.ToBoolean(row["IsCreatedByMe"]),
                    IsAssociatedCaregiver = row["IsAssociatedCaregiver"] as bool?,
                    IsIndependentCaregiver = row["IsIndependentCaregiver"] as bool?,
                    IsAssociatedClient = row["IsAssociatedClient"] as bool?,
                    IsIndependentClient = row["IsIndependentClient"] as bool?,
                    ProfilePhotoPath = row["ProfilePhotoPath"]?.ToString(),
                    IsSameAgency = Convert.ToBoolean(row["IsSameAgency"]),
                    DaysName = row["DaysName"]?.ToString(),
                    CaregiverId = Guid.Parse(row["CaregiverId"]?.ToString()),
                    ScheduleType = Convert.ToByte(row["ScheduleType"]?.ToString()),
                    AvailableHours = row["AvailableHours"] == DBNull.Value ? null : Convert.ToInt16(row["AvailableHours"]),
                }).ToList();
                // The notes are materialised once because each meeting below scans the full list,
                // so the cost grows with meetings times notes.
                var notes = notesDt.AsEnumerable().ToList();
                foreach (var meeting in result)
                {
                    // A meeting that is not declined or cancelled gets all of its notes. AddedBy
                    // is "by you" when IsClientNotes is true and "system" when both flags are
                    // false. A row with IsClientNotes false and IsCaregiverNotes true is labelled
                    // caregiver. Declined or cancelled meetings get an empty list here.
                    var meetingNotes = notes
                        .Where(n => n.Field<Guid>("MeetingId") == meeting.MeetingId && meeting.MeetingStatus != (int)MeetingStatus.Declined
                            && meeting.MeetingStatus != (int)MeetingStatus.Cancelled)
                        .Select(n => new MeetingNotesList
                        {
                            MeetingNotes = n["Notes"].ToString(),
                            AddedBy = Convert.ToBoolean(n["IsClientNotes"])
                                      ? CommonResources.Addedbyyou
                                      : (!n.Field<Boolean>("IsClientNotes") && !n.Field<Boolean>("IsCaregiverNotes") ? CommonResources.AddedBySystem : CommonResources.Addedbycaregiver)
                        })
                        .ToList();

                    // For a declined or cancelled meeting, the first matching note in table order
                    // becomes the cancellation reason. Any other status leaves the reason null.
                    var CancellationReason = notes.Where(n => n.Field<Guid>("MeetingId") == meeting.MeetingId && (meeting.MeetingStatus == (int)MeetingStatus.Declined
                        || meeting.MeetingStatus == (int)MeetingStatus.Cancelled))
                        .Select(n => n["Notes"].ToString())
                        .FirstOrDefault();
                    meeting.MeetingNotes = meetingNotes;
                    meeting.CancellationReason = CancellationReason;

                }
                // A missing row in the flag or count table falls back to false and 0 rather than
                // throwing.
                bool isLookForCaregiver = canSendRequest.Rows.Count > 0 ? Convert.ToBoolean(canSendRequest.Rows[0][0]) : false;
                int totalCountValue = totalCount.Rows.Count > 0 ? Convert.ToInt32(totalCount.Rows[0][0]) : 0;

                response.Status = true;
                response.Code = StatusCodes.Status200OK;
                // Total comes from the procedure's count, not from result.Count, so it can exceed
                // the size of the returned page.
                response.Data = new UsersMeetingsDataModel
                {
                    Meetings = result,
                    Total = totalCountValue,
                    IsLookingForCaregiver = isLookForCaregiver,
                    ScheduleDates = scheduleDates
                };
                response.Message = CommonResources.Requestmeetingsretrieved;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.CommonException;
                // Only the client id is logged with the exception, and the request's date range
                // and search text are not.
                _logger.LogError(ex, "GetRequestMeetingsListAsync : Error occurred while retrieving requested meetings for client with id {ClientId}",
                    clientId);
            }
            return response;
        }
    }
}
