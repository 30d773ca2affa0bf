/*
 * Handles two caregiver-side operations on one partial repository class, each returning a
 * ResponseViewModel with a status flag, an HTTP-style code and a message, and never letting an
 * exception escape. Pairing runs a stored procedure, reads the first row of its first result
 * table, and maps the row's ResultCode to a response. On success it sends a notification to the
 * client and, when the row carries an agency admin id, a second one to that admin. Meeting lookup
 * loads a meeting with its client, client details, availabilities and notes through Entity
 * Framework, then builds a detail view model in memory from those loaded collections.
 */
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Library.Enumeration;
using static Quadanix.Library.Enumeration.Enums;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Meetings;
using Quadanix.Library.ViewModels.Notification;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using System.Data;

namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository : ICaregiverRepository
    {
        /// <summary>
        /// The caller supplies caregiverId separately from the request, and it is sent as the
        /// procedure's caregiver parameter and used as CreatedBy on every notification.
        /// </summary>
        public async Task<ResponseViewModel> PairCaregiverWithClientAsync(CaregiverClientPairingRequestModel request,Guid caregiverId)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new[]
                {
                        new SqlParameter("@CaregiverId", caregiverId),
                        new SqlParameter("@ClientId", request.ClientId),
                        new SqlParameter("@IsPaired", request.IsPaired)
                };
                // All validation and the pairing change itself happen inside
                // sp_PairCaregiverWithClient. This method only interprets the ResultCode and the
                // name and admin columns that come back.
                var ds = await DbHelper.GetDataSet("sp_PairCaregiverWithClient", CommandType.StoredProcedure, parameters, ConnectionString);

                // An empty data set, or a ResultCode other than 0, 1 or 2, skips every branch and
                // returns the response exactly as it was constructed.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow row = ds.Tables[0].Rows[0];

                    int resultCode = Convert.ToInt32(row["ResultCode"]);

                    switch (resultCode)
                    {
                        case 0:
                            response.Status = false;
                            response.Code = 400;
                            response.Message = "Invalid IsPaired value.";
                            return response;

                        case 1:
                            response.Status = false;
                            response.Code = 404;
                            response.Message = string.Format(CommonResources.NotFound, CommonResources.Pairing);
                            return response;

                        case 2:
                            string caregiverName = row["CaregiverName"].ToString();
                            string clientName = row["ClientName"].ToString();
                            // The admin id is parsed from its string form. A DBNull column gives
                            // null, and null later suppresses the agency notification.
                            Guid? agencyAdminId = row["AgencyAdminId"] != DBNull.Value
                                ? Guid.Parse(row["AgencyAdminId"].ToString())
                                : null;
                            // Only the value 1 counts as pairing. For example, IsPaired 0 selects
                            // the unpairing message and the unpaired notification texts.
                            bool toggleOn = request.IsPaired == 1;
                            if (toggleOn)
                            {
                                response.Message = CommonResources.PairingSuccess;
                            }
                            else {
                                response.Message = CommonResources.UnpairingSuccess;
                            }

                            // The first notification is addressed to the client, since UserId is
                            // request.ClientId. Its title and message are formatted from the
                            // caregiver and client names in the procedure's row, so the procedure
                            // must return those columns with code 2.
                            await _notificationRepository.AddNotification(new NotificationRequest()
                            {
                                NotificationType = (byte)NotificationType.AgencyAssigned,
                                Title = string.Format(toggleOn ? NotificationMessageResources.PairedText : NotificationMessageResources.UnPairedText, caregiverName, clientName),
                                Message = toggleOn
                                ? string.Format(NotificationMessageResources.Paired, caregiverName)
                                : string.Format(NotificationMessageResources.UnPaired, caregiverName),
                                CreatedBy = caregiverId,
                                UserId = request.ClientId,
                                ScreenNavigation = "client_caregiver_paring_view",
                                IsCreatedByMe = "false"
                            });

                            // The agency admin is notified only when the procedure returned an
                            // admin id. Its message orders the names client first and then
                            // caregiver.
                            if (agencyAdminId != null)
                            {
                                await _notificationRepository.AddNotification(new NotificationRequest()
                                {
                                    NotificationType = (byte)NotificationType.AgencyAssigned,
                                    Title = string.Format(NotificationMessageResources.PairedText, caregiverName, clientName),
                                    Message = toggleOn
                                        ? string.Format(NotificationMessageResources.AgencyPaired, clientName, caregiverName)
                                        : string.Format(NotificationMessageResources.AgencyUnpaired, clientName, caregiverName),
                                    CreatedBy = caregiverId,
                                    UserId = agencyAdminId.Value,
                                    ScreenNavigation = "/dashboard"
                                });
                            }

                            // Success is set only after both notification awaits complete. An
                            // exception thrown by either one lands in the catch and yields a 500,
                            // even though the stored procedure has already run.
                            response.Status = true;
                            response.Code = 200;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                // The exception's own message is appended directly after the resource prefix.
                response.Message = CommonResources.Errorpairingclient + ex.Message;
            }

            return response;
        }
        public async Task<ResponseViewModel> GetMeetingById(Guid meetingId, Guid caregiverId)
        {
            var response = new ResponseViewModel();

            try
            {
                // Filtering on both meeting id and caregiver id makes a meeting that belongs to
                // another caregiver look exactly like a missing one (404). The includes load
                // client details, availabilities and notes in the same query, because the
                // view-model code below reads them as in-memory collections.
                var meeting = await _context.Meetings
                    .Include(m => m.Client)
                        .ThenInclude(x => x.ClientDetails)
                    .Include(x => x.Client.ClientAvailabilities)
                    .Include(m => m.MeetingsNotes)
                    .FirstOrDefaultAsync(m => m.Id == meetingId && m.CaregiverId == caregiverId);

                if (meeting == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                    return response;
                }

                // Notes are sorted newest first. The caregiver flag is checked before the client
                // flag, so a note with both flags set shows as added by you, one with neither
                // shows as added by the system, and one with only the client flag shows as added
                // by the client.
                var meetingNotes = meeting.MeetingsNotes
                    .Where(n => n.MeetingId == meetingId)
                    .OrderByDescending(n => n.CreatedOn)
                    .Select(n => new MeetingNotesList()
                    {
                        MeetingNotes = n.Notes,
                        AddedBy = n.IsCaregiverNotes
                            ? CommonResources.Addedbyyou
                            : (!n.IsClientNotes && !n.IsCaregiverNotes)
                                ? CommonResources.AddedBySystem
                                : CommonResources.Addedbyclient
                    })
                    .ToList();
                // The displayed other-party name comes from GetClientAsync rather than from the
                // Client entity that was already included.
                var client = await _commonRepository.GetClientAsync(meeting.ClientId, null);
                // The schedule fields read only the first ClientDetails row. If the client has no
                // details row, every schedule comparison sees null, so DaysName is null,
                // AvailableHours is 0 and ScheduleType is null. When IsIndependent is null,
                // DaysName and AvailableHours also fall back to null and 0, but ScheduleType takes
                // the associated value because it only tests for true. For example, an independent
                // meeting with a Days schedule and two independent availability rows produces the
                // two day descriptions joined as "first,second".
                var meetingDetail = new MeetingDetailViewModel()
                {
                    MeetingId = meeting.Id,
                    OtherPartyName = client.ClientFullName,
                    StartTime = meeting.StartDateTime,
                    EndTime = meeting.EndDateTime,
                    ClockIn = meeting.ClockIn,
                    ClockOut = meeting.ClockOut,
                    MeetingNotes = meetingNotes,
                    IntroNotes = meeting.Note,
                    MeetingStatus = meeting.MeetingStatus,
                    IsCreatedByMe = meeting.CreatedBy == caregiverId ? "true" : "false",
                    IsCaregiverCheckedIn = meeting.ClockIn != null ? true : false,
                    DaysName = meeting.IsIndependent == true
                        && meeting.Client.ClientDetails
                            .Select(x => x.IndependentScheduleType)
                            .FirstOrDefault() == (byte?)ScheduleType.Days
                        && meeting.Client.ClientAvailabilities
                            .Any(x => x.ProfileType == (byte)ProfileType.Independent)
                            ? string.Join(",", meeting.Client.ClientAvailabilities
                                .Where(x => x.ProfileType == (byte)ProfileType.Independent)
                                .Select(ca => GlobalCode.GetEnumDescription<CaregiverAvailabilityDays>(ca.Day)))
                        : meeting.IsIndependent == false
                        && meeting.Client.ClientDetails
                            .Select(x => x.AssociatedScheduleType)
                            .FirstOrDefault() == (byte?)ScheduleType.Days
                        && meeting.Client.ClientAvailabilities
                            .Any(x => x.ProfileType == (byte)ProfileType.Associated)
                            ? string.Join(",", meeting.Client.ClientAvailabilities
                                .Where(x => x.ProfileType == (byte)ProfileType.Associated)
                                .Select(ca => GlobalCode.GetEnumDescription<CaregiverAvailabilityDays>(ca.Day)))
                            : null,
                    AvailableHours = meeting.IsIndependent == true
                        && meeting.Client.ClientDetails
                            .Select(x => x.IndependentScheduleType)
                            .FirstOrDefault() == (byte?)ScheduleType.Hours
                        ? meeting.Client.ClientDetails
                            .Select(x => x.IndependentHoursAvailablePerWeek)
                            .FirstOrDefault()
                        : meeting.IsIndependent == false
                        && meeting.Client.ClientDetails
                            .Select(x => x.AssociatedScheduleType)
                            .FirstOrDefault() == (byte?)ScheduleType.Hours
                        ? meeting.Client.ClientDetails
                            .Select(x => x.AssociatedHoursAvailablePerWeek)
                            .FirstOrDefault()
                        : 0,
                    ScheduleType = meeting.IsIndependent == true
                        ? meeting.Client.ClientDetails
                            .Select(x => x.IndependentScheduleType)
                            .FirstOrDefault()
                        : meeting.Client.ClientDetails
                            .Select(x => x.AssociatedScheduleType)
                            .FirstOrDefault(),
                    ClientId = meeting.ClientId
                };

                response.Status = true;
                response.Code = 200;
                response.Data = meetingDetail;
                response.Message = string.Format(CommonResources.retrievedsuccessfully,CommonResources.MeetingText);
            }
            catch (Exception)
            {
                // Unlike the pairing method, the exception text is dropped here and only a generic
                // message is returned.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }

            return response;
        }
    }
}
