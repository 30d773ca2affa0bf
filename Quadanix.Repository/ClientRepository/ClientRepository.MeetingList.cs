/*
 * Serves two client-side meeting queries and wraps every outcome in a ResponseViewModel with code
 * 200, 404 or 500. The list query sends paging, search, date range and an optional status to a
 * stored procedure, then combines its four result sets into one model, attaching grouped notes to
 * each meeting by id. The detail query loads one meeting of the requesting client through EF Core
 * with its caregiver, details, availabilities and notes, fetches the caregiver's name from the
 * common repository, and derives availability days or hours depending on whether the meeting is
 * independent. Failures are logged with the ids involved.
 */
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Meetings;
using Microsoft.EntityFrameworkCore;
using Quadanix.DataLayer.QuadanixContext;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Stripe;
using Quadanix.Library.Enumeration;
using static Quadanix.Library.Enumeration.Enums;
using Quadanix.Interface.Repository.CommonRepository;

namespace Quadanix.Repository.ClientRepository
{
    public partial class ClientRepository : IClientRepository
    {
        #region User Meetings

        /// <summary>
        /// Lists the client's meetings for one page, filtered by the optional status and the date
        /// range. A null status is sent as DBNull.
        /// </summary>
        public async Task<ResponseViewModel> GetUsersMeetingsListAsync(UserMeetingRequestModel request, Guid clientId, byte? meetingStatus = default)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // C# nulls for search and status are mapped to DBNull.Value so they reach the
                // procedure as SQL NULL; @UserType is fixed to the client type so @UserId is read
                // as a client id.
                SqlParameter[] sqlParameters = new SqlParameter[]{
                new SqlParameter("@PageNumber", request.Page),
                new SqlParameter("@PageSize", request.PageSize),
                new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                new SqlParameter("@UserId", clientId),
                new SqlParameter("@UserType", Convert.ToByte(Enums.UserType.Client)),
                new SqlParameter("@MeetingStatus", meetingStatus ?? (object)DBNull.Value),
                new SqlParameter("@StartDateTime", request.StartDateTime),
                new SqlParameter("@EndDateTime", request.EndDateTime)
                };

                UsersMeetingsDataModel meetingsData = new UsersMeetingsDataModel();
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetMeetingsByUser", CommandType.StoredProcedure, sqlParameters, ConnectionString);

                // The indexing below reads tables 0 to 3, so a result with fewer than four tables
                // is reported as 404 even if it holds meetings.
                if (dataSet != null && dataSet.Tables.Count >= 4)
                {
                    meetingsData.Meetings = GlobalCode.ConvertToList<UsersMeetingViewModel>(dataSet.Tables[0]).ToList();

                    // Total is the first cell of the second result set, the count across all pages
                    // rather than this page's row count; if that table has no rows, Rows[0] throws
                    // and the caller gets the 500 response.
                    meetingsData.Total = dataSet.Tables.Count > 1 ? Convert.ToInt32(dataSet.Tables[1].Rows[0][0]) : meetingsData.Meetings.Count;

                    // One date per row of the third table, kept in the order the procedure returns
                    // them; a DBNull in ScheduleDates makes Field<DateTime> throw.
                    meetingsData.ScheduleDates = dataSet.Tables[2].AsEnumerable()
                        .Select(row => row.Field<DateTime>("ScheduleDates"))
                        .ToList();

                    // Notes are grouped by MeetingId into a dictionary so each meeting below needs
                    // one lookup instead of a scan of the notes table. AddedBy checks the client
                    // flag first: IsClientNotes true gives Addedbyyou even if IsCaregiverNotes is
                    // also true, both false gives AddedBySystem, and client false with caregiver
                    // true gives Addedbycaregiver.
                    var notesDict = dataSet.Tables[3].AsEnumerable()
                                .GroupBy(r => r.Field<Guid>("MeetingId"))
                                .ToDictionary(
                                    g => g.Key,
                                    g => g.Select(n => new MeetingNotesList
                                    {
                                        MeetingNotes = n.Field<string>("Notes"),
                                        AddedBy = n.Field<bool>("IsClientNotes")
                                  ? CommonResources.Addedbyyou
                                  : (!n.Field<bool>("IsClientNotes") && !n.Field<bool>("IsCaregiverNotes") ?
                                     CommonResources.AddedBySystem
                                   : CommonResources.Addedbycaregiver)
                                    }).ToList()
                                );

                    foreach (var meeting in meetingsData.Meetings)
                    {
                        if (notesDict.TryGetValue(meeting.MeetingId, out var notes))
                        {
                            meeting.MeetingNotes = notes;
                        }
                        else
                        {
                            // Meetings with no notes get an empty list rather than null, so
                            // callers can always enumerate MeetingNotes.
                            meeting.MeetingNotes = new List<MeetingNotesList>(); 
                        }
                    }

                    response.Data = meetingsData;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.MeetingText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                }
            }
            catch (Exception ex)
            {
                // The response carries only a generic message; the exception detail goes to the
                // log together with the client id.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;

                _logger.LogError(ex, "GetUsersMeetingsListAsync : Error occurred while retrieving user meetings list for " +
                    "client with id {ClientId}", clientId);
            }

            return response;
        }

        #endregion

        #region Meeting

        /// <summary>
        /// Returns one meeting's detail for the given client. Filtering on ClientId as well as Id
        /// means another client's meeting produces the same 404 as a missing one.
        /// </summary>
        public async Task<ResponseViewModel> GetMeetingById(Guid meetingId, Guid clientId)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                // The Include calls populate the caregiver, its details, its availabilities and
                // the notes, all of which the derivations below read from memory.
                var meeting = await _context.Meetings
                    .Include(m => m.Caregiver)
                    .Include(m=>m.Caregiver.CaregiversDetails)
                    .Include(m => m.Caregiver.CaregiversAvailabilities)
                    .Include(m => m.MeetingsNotes)
                    .FirstOrDefaultAsync(m => m.Id == meetingId && m.ClientId == clientId);

                if (meeting == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                    return response;
                }

                // Notes are ordered newest first by CreatedOn and labelled with the same AddedBy
                // rule as the list query.
                List<MeetingNotesList> meetingNotes = meeting.MeetingsNotes.Where(n => n.MeetingId == meetingId)
                    .OrderByDescending(n=>n.CreatedOn)
                    .Select(n => new MeetingNotesList
                    {
                        MeetingNotes = n.Notes,
                        AddedBy = n.IsClientNotes
                              ? CommonResources.Addedbyyou
                              : (!n.IsClientNotes && !n.IsCaregiverNotes ? CommonResources.AddedBySystem : CommonResources.Addedbycaregiver)
                    }).ToList();

                // The caregiver's display name is fetched by a separate call to the common
                // repository after the meeting query.
                CaregiverBasicViewModel caregiver = await _commonRepository.GetCaregiverAsync(meeting.CaregiverId);


                MeetingDetailViewModel? meetingDetail = new MeetingDetailViewModel
                {
                    MeetingId = meeting.Id,
                    OtherPartyName = caregiver.CaregiverFullName,
                    StartTime = meeting.StartDateTime,
                    EndTime = meeting.EndDateTime,
                    ClockIn = meeting.ClockIn,
                    ClockOut = meeting.ClockOut,
                    MeetingNotes = meetingNotes,
                    IntroNotes = meeting.Note,
                    MeetingStatus = meeting.MeetingStatus
                };

                // IsCreatedByMe is set to the strings "true" or "false", not a bool; the meeting
                // counts as the client's own when CreatedBy equals clientId.
                meetingDetail.IsCreatedByMe = meeting.CreatedBy == clientId ? "true" : "false";
                meetingDetail.IsCaregiverCheckedIn = meeting.ClockIn != null ? true : false;
                // DaysName is filled only for day-based schedules. An independent meeting reads
                // the first detail's IndependentScheduleType, and when it is Days and
                // independent-profile availabilities exist, their day descriptions are joined with
                // commas; for example, rows for two days give "first,second". A non-independent
                // meeting does the same with the associated fields. Anything else leaves DaysName
                // null.
                meetingDetail.DaysName = meeting.IsIndependent == true && meeting.Caregiver.CaregiversDetails.Select(x => x.IndependentScheduleType).FirstOrDefault() == (byte)Enums.ScheduleType.Days && meeting.Caregiver.CaregiversAvailabilities.Any(x => x.ProfileType == (byte)Enums.ProfileType.Independent)
                                                   ? string.Join(",", meeting.Caregiver.CaregiversAvailabilities.Where(x => x.ProfileType == (byte)Enums.ProfileType.Independent).Select(ca => GlobalCode.GetEnumDescription<Enums.CaregiverAvailabilityDays>(ca.Day)))
                                                   : meeting.IsIndependent == false && meeting.Caregiver.CaregiversDetails.Select(x => x.AssociatedScheduleType).FirstOrDefault() == (byte)Enums.ScheduleType.Days && meeting.Caregiver.CaregiversAvailabilities.Any(x => x.ProfileType == (byte)Enums.ProfileType.Associated)
                                                   ? string.Join(",", meeting.Caregiver.CaregiversAvailabilities.Where(x => x.ProfileType == (byte)Enums.ProfileType.Associated).Select(ca => GlobalCode.GetEnumDescription<Enums.CaregiverAvailabilityDays>(ca.Day)))
                                                   : null;
                // AvailableHours mirrors that choice for hour-based schedules, taking the first
                // detail's hours per week for the matching profile, and falls back to 0 when the
                // schedule type is not Hours.
                meetingDetail.AvailableHours = meeting.IsIndependent == true && meeting.Caregiver.CaregiversDetails.Select(x => x.IndependentScheduleType).FirstOrDefault() == (byte)Enums.ScheduleType.Hours ? meeting.Caregiver.CaregiversDetails.Select(x => x.IndependentHoursAvailablePerWeek).FirstOrDefault()
                                              : meeting.IsIndependent == false && meeting.Caregiver.CaregiversDetails.Select(x => x.AssociatedScheduleType).FirstOrDefault() == (byte)Enums.ScheduleType.Hours ? meeting.Caregiver.CaregiversDetails.Select(x => x.AssociatedHoursAvailablePerWeek).FirstOrDefault()
                                              : 0;

                // Any IsIndependent value other than true selects the associated schedule type.
                meetingDetail.ScheduleType = meeting.IsIndependent == true ? meeting.Caregiver.CaregiversDetails.Select(x => x.IndependentScheduleType).FirstOrDefault() : meeting.Caregiver.CaregiversDetails.Select(x => x.AssociatedScheduleType).FirstOrDefault();
                meetingDetail.CaregiverId = meeting.CaregiverId;

                response.Status = true;
                response.Code = 200;
                response.Data = meetingDetail;
                response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.MeetingText);
            }
            catch (Exception ex)
            {
                // This path returns CommonException rather than the SomethingWentWrong message
                // used by the list query.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;

                _logger.LogError(ex, "GetMeetingById : Error occurred while retrieving meeting details for meeting with id {MeetingId} and client id {ClientId}", meetingId, clientId);
            }

            return response;
        }

        #endregion
    }
}
