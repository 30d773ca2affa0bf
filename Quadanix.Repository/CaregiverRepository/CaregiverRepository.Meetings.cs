/*
 * Caregiver-side meeting operations, as one part of the caregiver repository. The two read methods
 * call stored procedures through DbHelper and reshape their several result sets into
 * UsersMeetingsDataModel. The write methods change meeting, schedule, note and reschedule rows
 * through the EF Core context. Wherever a write method tells the client, it saves its change
 * first, then stores an in-app notification through the notification repository, then pushes it,
 * so a failure while notifying leaves the saved change in place. Every method returns a
 * ResponseViewModel whose Status, Code and Message report the outcome; only the two list methods
 * catch exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Quadanix.DataLayer.QuadanixContext;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Meetings;
using Quadanix.Library.Enumeration;
using Quadanix.Library.ViewModels.Notification;
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Library.Resources;
using Quadanix.Interface.Repository.NotificationRepository;


namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository : ICaregiverRepository
    {
        #region Variable Declarion
        #endregion

        #region Retrieve List Of Requested meeting
        
        
        /// <summary>
        /// GetRequestMeetingsListAsync
        /// </summary>
        /// <param name="caregiverId"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> GetRequestMeetingsListAsync(UserMeetingRequestedRequestModel request, Guid caregiverId)
        {
            // The response starts empty. The try block fills in the success fields, and the catch
            // block overwrites Status, Code and Message while leaving Data unset.
            ResponseViewModel response = new();
            // Any exception inside ends up in the catch and becomes a 500 response. That includes
            // a missing column, and an InvalidCastException from Convert.ToInt32 on a DBNull
            // IsSameAgency, which unlike the other flag columns is not null-checked.
            try
            {
                // A null CustomSearch is sent as DBNull.Value, because ADO.NET treats a parameter
                // whose Value is null as not supplied. The dates, type and paging values are
                // passed as they are.
                var parameters = new SqlParameter[]
                {
                    new("@CaregiverId", caregiverId),
                    new("@StartDateTime", request.StartDateTime),
                    new("@EndDateTime", request.EndDateTime),
                    new("@MeetingRequestType", request.MeetingRequestType),
                    new("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                    new("@Page", request.Page),
                    new("@PageSize", request.PageSize),
                };

                // Execute stored procedure and return result as DataSet
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetCaregiverRequestMeetingsList", CommandType.StoredProcedure, parameters, ConnectionString);

                // The result sets are read by position: 0 is meetings, 1 is notes, 2 is the
                // open-to-work flag and 3 is schedule dates. TotalCount is read from the first
                // meeting row only; an empty page gives 0. In the mapping below, a nullable flag
                // column becomes null for DBNull, true for 1 and false for any other number.
                // MeetingStatus and TotalMeetingHours fall back to 0. AddedBy is "by you" when
                // IsCaregiverNotes is set, "by system" when neither flag is set, and "by client"
                // otherwise.
                int totalCount = dataSet.Tables[0].Rows.Count > 0 ? Convert.ToInt32(dataSet.Tables[0].Rows[0]["TotalCount"]) : 0;

                // map meetings
                var meetings = dataSet.Tables[0].AsEnumerable().Select(row => new UsersMeetingViewModel
                {
                    MeetingId = row.Field<Guid>("MeetingId"),
                    OtherPartyName = row.Field<string>("OtherPartyName"),
                    AgencyName = row.Field<string>("AgencyName"),
                    MeetingStatus = row.Field<byte?>("MeetingStatus") ?? 0,
                    StartTime = row.Field<DateTime?>("StartTime"),
                    EndTime = row.Field<DateTime?>("EndTime"),
                    TotalMeetingHours = row.Field<decimal?>("TotalMeetingHours") ?? 0,
                    Age = row.Field<int?>("Age"),
                    Gender = row.Field<byte?>("Gender"),
                    City = row.Field<string>("City"),
                    State = row.Field<string>("State"),
                    PostalCode = row.Field<string>("PostalCode"),
                    ProfilePhotoPath = row.Field<string>("ProfilePhotoPath"),
                    IsCreatedByMe = row["IsCreatedByMe"] != DBNull.Value ? Convert.ToInt32(row["IsCreatedByMe"]) == 1 : null,
                    IsSameAgency = Convert.ToInt32(row["IsSameAgency"]) == 1,
                    IsIndependentCaregiver = row["IsIndependentCaregiver"] != DBNull.Value ? Convert.ToInt32(row["IsIndependentCaregiver"]) == 1 : null,
                    IsAssociatedCaregiver = row["IsAssociatedCaregiver"] != DBNull.Value ? Convert.ToInt32(row["IsAssociatedCaregiver"]) == 1 : null,
                    IsIndependentClient = row["IsIndependentClient"] != DBNull.Value ? Convert.ToInt32(row["IsIndependentClient"]) == 1 : null,
                    IsAssociatedClient = row["IsAssociatedClient"] != DBNull.Value ? Convert.ToInt32(row["IsAssociatedClient"]) == 1 : null,
                    IntroNotes = row.Field<string>("IntroNotes"),
                    DaysName = row.Field<string>("DaysName"),
                    ClientId = row.Field<Guid?>("ClientId"),
                    AvailableHours = row.Field<int?>("AvailableHours"),
                    ScheduleType = row.Field<byte?>("ScheduleType"),
                }).ToList();
                

                // Read profile open to work status
                bool isProfileOpenToWork = dataSet.Tables[2].Rows.Count > 0 && Convert.ToBoolean(dataSet.Tables[2].Rows[0]["IsProfileOpenToWork"]);

                // Map meeting notes
                var meetingNotes = dataSet.Tables[1].AsEnumerable().Select(row => new MeetingNoteLists
                {
                    MeetingId = row.Field<Guid>("MeetingId"),
                    Notes = row.Field<string>("Notes"),
                    AddedBy = Convert.ToBoolean(row["IsCaregiverNotes"]) ? CommonResources.Addedbyyou : (!Convert.ToBoolean(row["IsClientNotes"]) && !Convert.ToBoolean(row["IsCaregiverNotes"]) ? CommonResources.AddedBySystem : CommonResources.Addedbyclient)
                }).ToList();

                // Attach notes to meetings
                foreach (var meeting in meetings)
                {
                    // Notes are attached only to meetings that are neither Cancelled nor
                    // CancelByAgency. The status test sits inside the note predicate, so for a
                    // cancelled meeting the list comes out empty. Example: a Cancelled meeting
                    // with notes "A" then "B" gets MeetingNotes = [] and CancellationReason = "A",
                    // the first note in table 1 order.
                    var wantedNotesData = meetingNotes.Where(n => n.MeetingId == meeting.MeetingId && meeting.MeetingStatus != (byte?)MeetingStatus.Cancelled && meeting.MeetingStatus != (byte?)MeetingStatus.CancelByAgency);
                    // ToList runs the deferred query here and copies each MeetingNoteLists entry
                    // into the MeetingNotesList shape that the view model carries.
                    meeting.MeetingNotes = wantedNotesData.Select(n => new MeetingNotesList { MeetingNotes = n.Notes,AddedBy = n.AddedBy }).ToList();

                    // For a cancelled meeting, the first matching note doubles as the cancellation
                    // reason. For every other meeting, or a cancelled one with no notes, it stays
                    // null.
                    string? cancelReason = meetingNotes.Where(n => n.MeetingId == meeting.MeetingId && (meeting.MeetingStatus == (byte?)MeetingStatus.Cancelled || meeting.MeetingStatus == (byte?)MeetingStatus.CancelByAgency)).Select(n => n.Notes).FirstOrDefault();
                    meeting.CancellationReason = cancelReason;
                }

                // Read Scheduled dates list
                List<DateTime> scheduleDates = dataSet.Tables[3].AsEnumerable().Select(row => row.Field<DateTime>("ScheduleDates")).ToList();

                // The schedule dates, read just above from table 3, are returned alongside the
                // page. Field<DateTime> throws on a DBNull ScheduleDates value, which sends
                // control to the catch.
                var meetingsData = new UsersMeetingsDataModel
                {
                    Meetings = meetings,
                    Total = totalCount,
                    IsProfileOpenToWork = isProfileOpenToWork,
                    ScheduleDates = scheduleDates,
                };
                response.Status = true;
                response.Code = (int)ResponseStatusCode.OK;
                response.Data= meetingsData;
                response.Message = CommonResources.Requestmeetingsretrieved;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = (int)ResponseStatusCode.InternalServerError;
                // The exception text is appended to the localized prefix, so the caller sees the
                // raw database or cast message.
                response.Message = CommonResources.Errorretrievingrequest + ex.Message;
            }
            return response;
        }
        #endregion
        
        #region Retrieve List Of meetings
        /// <summary>
        /// Get meeting list
        /// </summary>
        /// <param name="request"></param>
        /// <param name="userId"></param>
        /// <param name="meetingStatus"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> GetMeetingsListAsync(UserMeetingRequestModel request, Guid userId, byte? meetingStatus = null)
        {
            ResponseViewModel response = new();
            try
            {
                // UserType is fixed to Caregiver, so the shared procedure is always queried from
                // the caregiver side. A null meetingStatus is sent as DBNull.Value. The parameter
                // names must match sp_GetMeetingsByUser, which takes @PageNumber where the
                // request-list procedure takes @Page.
                var parameters = new SqlParameter[]
                {
                    new("@PageNumber", request.Page),
                    new("@PageSize", request.PageSize),
                    new("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                    new("@UserId", userId),
                    new("@UserType", Convert.ToByte(Library.Enumeration.Enums.UserType.Caregiver)),
                    new("@MeetingStatus", meetingStatus ?? (object)DBNull.Value),
                    new("@StartDateTime", request.StartDateTime),
                    new("@EndDateTime", request.EndDateTime),
                };

                // Created before the call so the success branch can fill it in piece by piece.
                var meetingsData = new UsersMeetingsDataModel();

                // Execute stored procedure and return result as DataSet
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetMeetingsByUser", CommandType.StoredProcedure, parameters, ConnectionString);
                // At least four result sets are required here: 0 is meetings, 1 is the total, 2 is
                // schedule dates and 3 is notes. A null DataSet or fewer tables is reported as
                // NotFound rather than as an error.
                if (dataSet != null && dataSet.Tables.Count >= 4)
                {
                    // GlobalCode.ConvertToList maps table 0 into view models. MeetingNotes is
                    // filled in afterwards from table 3.
                    meetingsData.Meetings = GlobalCode.ConvertToList<UsersMeetingViewModel>(dataSet.Tables[0]).ToList();
                    // The total is the first cell of table 1's first row. If that table has no
                    // rows, Rows[0] throws and the catch returns a 500.
                    meetingsData.Total = dataSet.Tables.Count > 1 ? Convert.ToInt32(dataSet.Tables[1].Rows[0][0]) : meetingsData.Meetings.Count;

                    // Field<DateTime> requires every ScheduleDates value to be non-null.
                    meetingsData.ScheduleDates = dataSet.Tables[2].AsEnumerable().Select(row => row.Field<DateTime>("ScheduleDates")).ToList();

                    // Map meeting notes
                    var meetingNotes = dataSet.Tables[3].AsEnumerable().GroupBy(r => r.Field<Guid>("MeetingId")).ToDictionary(g => g.Key, g => g.Select(n => new MeetingNotesList
                    {
                        MeetingNotes = n.Field<string>("Notes"),
                        AddedBy = n.Field<bool>("IsCaregiverNotes") ? CommonResources.Addedbyyou : (!n.Field<bool>("IsClientNotes") && !n.Field<bool>("IsCaregiverNotes") ? CommonResources.AddedBySystem : CommonResources.Addedbyclient),
                    }).ToList());

                    // The notes from table 3 were grouped into a dictionary keyed by MeetingId, so
                    // each meeting needs one lookup instead of a scan of all notes. AddedBy
                    // follows the same rule as the request list: a caregiver note is "by you",
                    // neither flag is "by system", and anything else is "by client". Field<bool>
                    // throws on a DBNull flag.
                    foreach (var meeting in meetingsData.Meetings)
                    {
                        if (meetingNotes.TryGetValue(meeting.MeetingId, out var notes))
                        {
                            meeting.MeetingNotes = notes;
                        }
                        else
                        {
                            // Meetings without notes get an empty list rather than null, so
                            // callers can enumerate MeetingNotes without a null check.
                            meeting.MeetingNotes = [];
                        }
                    }

                    response.Data = meetingsData;
                    response.Status = true;
                    response.Code = (int)ResponseStatusCode.OK;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.MeetingText);
                }
                else
                {
                    response.Status = false;
                    response.Code = (int)ResponseStatusCode.NotFound;
                    response.Message = string.Format(CommonResources.NotFound,CommonResources.MeetingText);
                }
            }
            catch (Exception)
            {
                // Here the exception detail is dropped and only a generic message is returned;
                // Data stays null.
                response.Status = false;
                response.Code = (int)ResponseStatusCode.InternalServerError;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        #endregion

        #region Check IN OR Out Meeting
        /// <summary>
        /// Check In Or Out Meeting AsyncCheckInOrOutMeeting
        /// </summary>
        /// <param name="meetingId"></param>
        /// <param name="isCheckIn"></param>
        /// <param name="caregiverId"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> CheckInOrOutMeeting(Guid meetingId, Guid caregiverId, bool isCheckIn)
        {
            // Nothing in this method catches exceptions, so database or notification failures
            // reach the caller. The schedule row used is the first one for this meeting whose
            // DateOfSchedule falls on today's UTC date. On any other day the request ends as
            // NotFound, whatever state the meeting is in. The lookup filters only by meeting and
            // date; caregiverId serves only as the notification's CreatedBy.
            ResponseViewModel response = new();
            //Check if the currently selected day is in the list of scheduled days
            var currentMeetingSchedule = await _context.MeetingSchedulesData
                        .Where(
                                        d => d.MeetingId == meetingId
 && d.DateOfSchedule.Date == DateTime.UtcNow.Date)
                        .FirstOrDefaultAsync();

            if (currentMeetingSchedule is not null)
            {
                // Check-in and check-out move the same row forward in one direction. With CheckIn
                // null, the row becomes Live and CheckIn is stamped. With CheckIn set and CheckOut
                // null, it becomes Completed and CheckOut is stamped.
                if (isCheckIn)
                {
                    if (currentMeetingSchedule is not null && currentMeetingSchedule.CheckIn is null)
                    {
                        // Example: a row with CheckIn null becomes Live with CheckIn set to the
                        // current UTC time. A second check-in on the same day finds CheckIn set
                        // and gets BadRequest.
                        currentMeetingSchedule.MeetingStatus = (byte)MeetingStatus.Live;
                        currentMeetingSchedule.CheckIn = DateTime.UtcNow;
                        // Both coordinates are written as 0 on both transitions; no location is
                        // taken from the request.
                        currentMeetingSchedule.Latitude = currentMeetingSchedule.Longitude = 0;

                        _context.MeetingSchedulesData.Update(currentMeetingSchedule);
                        // The change is saved before any notification work, so a failure while
                        // notifying leaves the check-in recorded while the exception still
                        // propagates.
                        await _context.SaveChangesAsync();

                        // The recipient is the meeting's client, looked up by meeting id. The
                        // message appends today's date in MM/dd/yyyy taken from DateTime.Now, the
                        // server's local clock, while CheckIn is stamped from UtcNow.
                        NotificationRequest notificationRequest = new()
                        {
                            NotificationType = (byte)NotificationType.Meetings,
                            Title = NotificationMessageResources.CareGiverMeetingStart,
                            Message = NotificationMessageResources.CareGiverMeetingStartMeg + $"{DateTime.Now:MM/dd/yyyy}",
                            CreatedBy = caregiverId,
                            ScreenNavigation = "client_meeting_details_view",
                            IsCreatedByMe = "false",
                            ModuleId = meetingId,
                            UserId = await _context.Meetings.Where(m => m.Id == meetingId).Select(m => m.ClientId).FirstOrDefaultAsync()
                        };

                        // AddNotification stores the in-app notification; SendNotification below
                        // pushes the same title and text through FCM.
                        await _notificationRepository.AddNotification(notificationRequest);

                        FcmNotification fcmNotification = new()
                        {
                            Notification = new() { Title = NotificationMessageResources.CareGiverMeetingStart, Body = NotificationMessageResources.CareGiverMeetingStartMeg + $"{DateTime.Now:MM/dd/yyyy}" },
                            Data = new() { ScreenNavigation = "client_meeting_details_view", MeetingId = meetingId.ToString(), IsCreatedByMe = "false" }
                        };
                        // The client id is queried again here to address the push.
                        await _notificationRepository.SendNotification(await _context.Meetings.Where(m => m.Id == meetingId).Select(m => m.ClientId).FirstOrDefaultAsync(), fcmNotification, 1, 2);

                        response.Code = (int)ResponseStatusCode.OK;
                        response.Message = CommonResources.CaregiverCheckInMessage;
                        response.Status = true;
                    }
                    else
                    {
                        // A row that has already been checked in, whether live or completed, lands
                        // here.
                        response.Code = (int)ResponseStatusCode.BadRequest;
                        response.Message = CommonResources.CaregiverAlreadyCheckInMessage;
                        response.Status = false;
                    }
                }
                else
                {
                    // Check-out needs a prior check-in and no check-out yet.
                    if (currentMeetingSchedule is not null && currentMeetingSchedule.CheckIn is not null && currentMeetingSchedule.CheckOut is null)
                    {
                        // Completing a schedule sends no notification, unlike check-in.
                        currentMeetingSchedule.MeetingStatus = (byte)MeetingStatus.Completed;
                        currentMeetingSchedule.CheckOut = DateTime.UtcNow;
                        currentMeetingSchedule.Latitude = currentMeetingSchedule.Longitude = 0;

                        _context.MeetingSchedulesData.Update(currentMeetingSchedule);
                        await _context.SaveChangesAsync();

                        response.Code = (int)ResponseStatusCode.OK;
                        response.Message = CommonResources.CareGiverCheckOutMessage;
                        response.Status = true;
                    }
                    else
                    {
                        // This branch also covers a row that was never checked in, which gets the
                        // same already-checked-out message.
                        response.Code = (int)ResponseStatusCode.BadRequest;
                        response.Message = CommonResources.CareGiverAlreadyCheckOutMessage;
                        response.Status = false;
                    }
                }
            }
            else
            {
                // Reached when no schedule row matches today's UTC date.
                response.Code = (int)ResponseStatusCode.NotFound;
                response.Message = CommonResources.MeetingDetailsNotFound;
                response.Status = false;
            }
            return response;

        }
        #endregion

        #region Cancel Caregiver Meeting Async
        
        
        /// <summary>
        /// Cancel Caregiver Meeting
        /// </summary>
        /// <param name="meetingId"></param>
        /// <param name="cancellationNote"></param>
        /// <param name="caregiverId"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> CancelMeetingAsync(Guid meetingId, Guid caregiverId, string cancellationNote)
        {
            ResponseViewModel response = new();
            // FindAsync looks up the meeting by primary key. caregiverId is not compared with the
            // meeting's caregiver; it is only recorded as UpdatedBy and as the creator of the
            // notifications.
            var meetingDetail = await _context.Meetings.FindAsync(meetingId);

            if (meetingDetail != null)
            {
                // The guards run in this order: already cancelled (by anyone or by the agency),
                // then a completed schedule, then a live schedule. Each one returns BadRequest,
                // and only a meeting that passes all three is cancelled.
                if(meetingDetail.MeetingStatus == (byte)MeetingStatus.Cancelled || meetingDetail.MeetingStatus == (byte)MeetingStatus.CancelByAgency)
                {
                    response.Code = (int)ResponseStatusCode.BadRequest;
                    response.Message = CommonResources.MeetingAlreadyCancelled;
                    response.Status = false;
                    return response;
                }

                // This query runs synchronously and takes the first schedule row that is Completed
                // or Live; that row's status decides which of the next two rejections applies.
                // Example: a meeting with one Completed and two Pending schedules is refused as
                // already completed.
                var ifCompletedMeeting = _context.MeetingSchedulesData.FirstOrDefault(item => item.MeetingId == meetingId && (item.MeetingStatus == (byte)MeetingStatus.Completed || item.MeetingStatus == (byte)MeetingStatus.Live));

                if(ifCompletedMeeting is not null && ifCompletedMeeting.MeetingStatus == (byte)MeetingStatus.Completed)
                {
                    response.Code = (int)ResponseStatusCode.BadRequest;
                    response.Message = CommonResources.MeetingAlreadyCompleted;
                    response.Status = false;
                    return response;
                }

                if (ifCompletedMeeting is not null && ifCompletedMeeting.MeetingStatus == (byte)MeetingStatus.Live)
                {
                    response.Code = (int)ResponseStatusCode.BadRequest;
                    response.Message = CommonResources.CareGiverStartedMeeting;
                    response.Status = false;
                    return response;
                }

                // The meeting and every one of its schedules are set to Cancelled and written in
                // the single SaveChangesAsync call below, so they change together.
                meetingDetail.MeetingStatus = (byte)MeetingStatus.Cancelled;
                meetingDetail.UpdatedBy = caregiverId;
                meetingDetail.UpdatedOn = DateTime.UtcNow;
                _context.Update(meetingDetail);

                // These rows are loaded as tracked entities, and the explicit Update calls mark
                // every column modified.
                var meetingSchedules = await _context.MeetingSchedulesData.Where(m => m.MeetingId == meetingId).ToListAsync();

                foreach (var schedule in meetingSchedules)
                {
                    schedule.MeetingStatus = meetingDetail.MeetingStatus;
                    _context.Update(schedule);
                }

                await _context.SaveChangesAsync();
                
                // Selecting ClientId by meeting id yields at most one element; FirstOrDefault
                // below picks it for each notification.
                var meetingUsers = await _context.Meetings
                    .Where(m => m.Id == meetingId)
                    .Select(m => m.ClientId)
                    .ToListAsync();


                // One stored notification and one push are produced per schedule row, each naming
                // that row's date in MM/dd/yy. Example: a meeting with three scheduled days sends
                // the client three cancellation messages. A meeting without schedules sends none.
                foreach (var meetingRecord in meetingSchedules)
                {
                    FcmNotification fcmNotification = new()
                    {
                        Notification = new() { Title = NotificationMessageResources.SelfCancelledMeetingTitle, Body = String.Format(NotificationMessageResources.SelfCancelledMeetingMsg, meetingRecord.DateOfSchedule.ToString("MM/dd/yy")) },
                        Data = new() { ScreenNavigation = "caregiver_meeting_details_view", MeetingId = meetingId.ToString(), IsCreatedByMe = "false" }
                    };

                    NotificationRequest notificationRequest = new()
                    {
                        NotificationType = (byte)NotificationType.Meetings,
                        Title = NotificationMessageResources.SelfCancelledMeetingTitle,
                        Message = String.Format(NotificationMessageResources.SelfCancelledMeetingMsg, meetingRecord.DateOfSchedule.ToString("MM/dd/yy")),
                        CreatedBy = caregiverId,
                        ScreenNavigation = "caregiver_meeting_details_view",
                        IsCreatedByMe = "false",
                        ModuleId = meetingId,
                        UserId = meetingUsers.FirstOrDefault()
                    };
                    await _notificationRepository.AddNotification(notificationRequest);
                    await _notificationRepository.SendNotification(meetingUsers.FirstOrDefault(), fcmNotification, 1, 2);
                }

                response.Code = (int)ResponseStatusCode.OK;
                response.Message = CommonResources.MeetingCancelledSuccessfully;
                response.Status = true;
            }
            else
            {
                // Reached when FindAsync returns null for the id.
                response.Code = (int)ResponseStatusCode.NotFound;
                response.Message = CommonResources.MeetingDetailsNotFound;
                response.Status = false;
            }
            return response;
        }
        #endregion

        #region AddCaregiverMeetingNoteAsync
        
        
        /// <summary>
        /// Add Caregiver Meeting Note Async
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="caregiverId"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> AddCaregiverMeetingNoteAsync(MeetingNoteRequestModel requestModel, Guid caregiverId)
        {
            ResponseViewModel response = new();

            // The meeting must exist, but whether it belongs to the calling caregiver is not
            // checked. The note is simply marked as a caregiver note.
            var meetingDetail = await _context.Meetings.FindAsync(requestModel.MeetingId);

            if (meetingDetail is null)
            {
                response.Code = (int)ResponseStatusCode.NotFound;
                response.Message = string.Format(CommonResources.NotFound,CommonResources.MeetingText);
                response.Status = false;
                return response;

            }

            // With IsCaregiverNotes true and IsClientNotes false, the list methods label this note
            // as added by you.
            MeetingsNote meetingsNote = new()
            {
                Id = Guid.NewGuid(),
                MeetingId = meetingDetail.Id,
                Notes = requestModel.Notes,
                IsCaregiverNotes = true,
                IsClientNotes = false,
                CreatedOn = DateTime.UtcNow,
                CreatedBy = caregiverId
            };

            _context.MeetingsNotes.Add(meetingsNote);

            // The note is saved before notifying, so it stays even if notifying throws; no
            // exception is caught here.
            await _context.SaveChangesAsync();

            // Send Notification
            Guid ClientId = _context.Meetings.Where(m => m.Id == requestModel.MeetingId).Select(m => m.ClientId).FirstOrDefault();

            // The display name comes from the meeting's own CaregiverId, not from the caregiverId
            // argument. The stored notification goes to the ClientId queried just above, while the
            // push uses meetingDetail.ClientId.
            CaregiverBasicViewModel caregiverDetail = await _commonRepository.GetCaregiverAsync(meetingDetail.CaregiverId);

            // Title and message stay empty strings when MeetingNoteType is neither Notes nor
            // RescheduleNote, and both notifications are still sent with that empty text.
            string? notiTitle = string.Empty, notiMessage = string.Empty;

            // For Notes, both the title and the body name the caregiver. For RescheduleNote, the
            // title is fixed and only the body names the caregiver.
            if (requestModel.MeetingNoteType == (int)MeetingNoteType.Notes)
            {
                notiTitle = string.Format(NotificationMessageResources.MeetingNoteAdded, caregiverDetail.CaregiverFullName);
                notiMessage = String.Format(NotificationMessageResources.NoteAdd, caregiverDetail.CaregiverFullName);
            }
            else if (requestModel.MeetingNoteType == (int)MeetingNoteType.RescheduleNote)
            {
                notiTitle = NotificationMessageResources.MeetingRescheduledNoteClient;
                notiMessage = String.Format(NotificationMessageResources.MeetingRescheduledNoteReview, caregiverDetail.CaregiverFullName);
            }

            await _notificationRepository.AddNotification(new NotificationRequest
            {
                NotificationType = (byte)NotificationType.Meetings,
                Title = notiTitle,
                Message = notiMessage,
                CreatedBy = caregiverId,
                UserId = ClientId,
                ScreenNavigation = "client_meeting_details_view",
                IsCreatedByMe = "false",
                ModuleId = meetingDetail.Id
            });

            var notification = new FcmNotification
            {
                Notification = new() { Title = notiTitle, Body = notiMessage },
                Data = new()
                {
                    ScreenNavigation = "client_meeting_details_view",
                    MeetingId = meetingDetail.Id.ToString(),
                    IsCreatedByMe = "false"
                }
            };
            await _notificationRepository.SendNotification(meetingDetail.ClientId, notification, 1, 2);

         

            response.Code = (int)ResponseStatusCode.OK;
            response.Message = CommonResources.Caregivernoteadded;
            response.Status = true;

            return response;
        }
        #endregion

        #region Manage Reschduled Meetings
        
        
        /// <summary>
        /// Manage Reschduled Meetings
        /// </summary>
        /// <param name="request"></param>
        /// <param name="caregiverId"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> RescheduleMeetingAsync(RescheduleMeetingRequestModel request, Guid caregiverId)
        {
            ResponseViewModel response = new();

            // Unlike the other write methods, the meeting must belong to the calling caregiver;
            // another caregiver's meeting id yields NotFound.
            var meeting = await _context.Meetings.FirstOrDefaultAsync(m => m.Id == request.MeetingId && m.CaregiverId == caregiverId);

            if (meeting == null)
            {
                response.Code = (int)ResponseStatusCode.NotFound;
                response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                response.Status = false;
                return response;
            }
            
            // At most one reschedule row per meeting is used: the first existing row is
            // overwritten, otherwise a new one is inserted.
            var scheduleData = await _context.MeetingReScheduleMeetings.Where(r => r.MeetingId == meeting.Id).FirstOrDefaultAsync();
            if (scheduleData is not null)
            {
                scheduleData.Note = request.Note;
                scheduleData.SchedulingDateTime = request.SchedulingDateTime;
                // On update, the request's ApprovedStatus is taken as given and DateStatus goes
                // back to 0. The previous note and scheduling time are overwritten.
                scheduleData.ApprovedStatus=request.ApprovedStatus;
                scheduleData.RescheduleByCaregiver = caregiverId;
                scheduleData.DateStatus = 0;
                _context.Update(scheduleData);
            }
            else
            {
                // A new row always starts as Pending, whatever request.ApprovedStatus holds. It is
                // flagged as a caregiver reschedule with IsClientReschedule false.
                MeetingReScheduleMeeting meetingRescheduleMeeting = new()
                {
                    Id = Guid.NewGuid(),
                    MeetingId = meeting.Id,
                    Note = request.Note,
                    SchedulingDateTime = request.SchedulingDateTime,
                    ApprovedStatus=(byte)ApprovalStatus.Pending,
                    CreatedOn = DateTime.UtcNow,
                    CreatedBy = caregiverId,
                    DateStatus = 0,
                    RescheduleByCaregiver = caregiverId,
                    IsClientReschedule = false
                };

                _context.Add(meetingRescheduleMeeting);
            }

            // Saved before notifying, as in the other write methods, so a notification failure
            // leaves the reschedule request stored.
            await _context.SaveChangesAsync();

            // The caregiver profile supplies the name for the message and the open-to-work flag
            // returned in Data.
            CaregiverBasicViewModel caregiverDetail = await _commonRepository.GetCaregiverAsync(meeting.CaregiverId);

            FcmNotification notification = new()
            {
                Notification = new() { Title = NotificationMessageResources.MeetingRescheduledCaregiver, Body = string.Format(NotificationMessageResources.MeetingRescheduledBodyMsg, caregiverDetail.CaregiverFullName) },
                Data = new() { ScreenNavigation = "client_meeting_details_view", MeetingId = request.MeetingId.ToString(), IsCreatedByMe = "false" }
            };

            NotificationRequest notificationRequest = new()
            {
                NotificationType = (byte)NotificationType.Meetings,
                Title = NotificationMessageResources.MeetingRescheduledCaregiver,
                Message = string.Format(NotificationMessageResources.MeetingRescheduledBodyMsg, caregiverDetail.CaregiverFullName),
                CreatedBy = caregiverId,
                UserId = meeting.ClientId,
                ScreenNavigation = "client_meeting_details_view",
                IsCreatedByMe = "false",
                ModuleId = meeting.Id
            };

            await _notificationRepository.AddNotification(notificationRequest);
            await _notificationRepository.SendNotification(meeting.ClientId, notification, 1, 2);

            response.Code = (int)ResponseStatusCode.OK;
            response.Message = CommonResources.RequestSendSuccessfully;
            response.Status = true;
            // Data is an anonymous object whose IsProfileOpenToWork is true only when
            // ProfileOpenToWorkStatus equals Status.Active.
            response.Data = new { IsProfileOpenToWork = caregiverDetail.ProfileOpenToWorkStatus == (byte)Status.Active };
            return response;
        }
        #endregion
    }
}
