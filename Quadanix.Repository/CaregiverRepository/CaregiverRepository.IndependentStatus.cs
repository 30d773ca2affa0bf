/*
 * Sets an independent caregiver's active flag through a stored procedure and, when the flag is
 * switched off successfully, cancels that caregiver's open independent meetings. For each
 * cancelled meeting it adds a cancellation note, sends a push message to the client and to the
 * caregiver through the notification repository, and queues a stored notification record for each.
 * The procedure's output return code drives both the cancellation branch and the response: -1
 * means not found, 1 means success, and anything else is an error. Meeting changes and notes are
 * saved together before the notification records are added concurrently.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.ViewModels.Notification;
using Quadanix.Library.Resources;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Meetings;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Data;
using Microsoft.EntityFrameworkCore;
using System.Net;
using System.Linq;
using Quadanix.Interface.Repository.CaregiverRepository;

namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository : ICaregiverRepository
    {
        /// <summary>
        /// Expects caregiverID to name the caregiver being changed and model.IsActive to carry the
        /// new flag; it reports failures in the returned ResponseViewModel instead of throwing.
        /// </summary>
        public async Task<ResponseViewModel> UpdateIndependentCaregiverStatus(IndependentCaregiverFlagModel model, Guid caregiverID)
        {
            // The success branch sets only Message, so Status and Code keep the defaults
            // ResponseViewModel starts with.
            var response = new ResponseViewModel();

            try
            {
                // Declared as an output parameter so its value can be read back after the
                // procedure runs; it decides both the cancellation branch and the response.
                var returnCode = new SqlParameter("@returnCode", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter[] parameters =
                [
                    new SqlParameter("@CaregiverId", caregiverID),
                    new SqlParameter("@IsActive", model.IsActive),
                    returnCode
                ];
               
                // The returned table is used only for caregiver details from its first row. If the
                // output value is not an int, the cast on the next line throws and the catch
                // reports a server error.
                var responseData = DbHelper.GetDataTable("sp_UpdateIndependentCaregiverStatus", CommandType.StoredProcedure, parameters, ConnectionString);
                int returnValue = (int)returnCode.Value;

                // Only a successful deactivation cancels meetings; activation, or any non-1 code,
                // goes straight to the switch.
                if (returnValue == 1 && model.IsActive == false)
                {
                    // Stays null when the procedure returns no rows, so the cancellation messages
                    // are formatted without a caregiver name.
                    string? caregiverName = null;
                
                    if (responseData != null && responseData.Rows.Count > 0)
                    {
                        var row = responseData.Rows[0];

                        // Get caregiver name
                        caregiverName = row["CaregiverName"]?.ToString();

                        var agencyId = row["AgencyId"] != DBNull.Value ? Guid.Parse(row["AgencyId"].ToString()!) : (Guid?)null;
                        var adminId = row["AgencyAdminId"] != DBNull.Value ? Guid.Parse(row["AgencyAdminId"].ToString()!) : (Guid?)null;

                    }

                    // Fetch pending/scheduled meetings
                    var pendingMeetings = await _context.Meetings
                        .Where(m => m.CaregiverId == caregiverID
                                    && m.MeetingStatus != (byte)MeetingStatus.Draft
                                    && m.MeetingStatus != (byte)MeetingStatus.Cancelled
                                    && m.MeetingStatus != (byte)MeetingStatus.Completed
                                    && m.IsIndependent == true)
                        .ToListAsync();

                    // The query keeps only this caregiver's independent meetings that are not
                    // Draft, Cancelled or Completed. The entities are tracked, so the edits in the
                    // loop are written by the later SaveChangesAsync.
                    if (pendingMeetings.Any())
                    {
                        // One timestamp is shared by every meeting update and note, so all changes
                        // from this call carry the same time.
                        var now = DateTime.UtcNow;
                        var meetingNotes = new List<MeetingsNote>();
                        var notifications = new List<NotificationRequest>();


                        // Each meeting yields one note, two notification records (client and
                        // caregiver) and two push sends.
                        foreach (var meeting in pendingMeetings)
                        {
                            // Update meeting status
                            meeting.MeetingStatus = (byte)MeetingStatus.Cancelled;
                            // The caregiver is recorded as the updater, since turning off their
                            // profile caused the cancellation.
                            meeting.UpdatedBy = caregiverID;
                            meeting.UpdatedOn = now;
                            // Records why the meeting was cancelled, separately from the plain
                            // Cancelled status.
                            meeting.ScheduleJobStatus = (byte)ScheduleJobStatus.CaregiverIndependentProfileOff;

                            // Prepare meeting notes
                            string cancelReason = CommonResources.CaregiverIndependentProfileOffMsg;
                            // The note is credited to the meeting's creator and flagged as neither
                            // a caregiver note nor a client note.
                            meetingNotes.Add(new MeetingsNote
                            {
                                Id = Guid.NewGuid(),
                                MeetingId = meeting.Id,
                                Notes = cancelReason,
                                IsCaregiverNotes = false,
                                IsClientNotes = false,
                                CreatedOn = now,
                                CreatedBy = meeting.CreatedBy
                            });

                            //prepare notification
                            var clientName = await _commonRepository.GetClientAsync(meeting.ClientId);
                            // The client-facing record names the caregiver. ModuleId ties it to
                            // the meeting, and ScreenNavigation matches the push payload below.
                            notifications.Add(new NotificationRequest
                            {
                                NotificationType = (byte)NotificationType.Normal,
                                Title = NotificationMessageResources.MeetingCancel,
                                Message = string.Format(NotificationMessageResources.MeetingCancelled, caregiverName),
                                CreatedBy = caregiverID,
                                UserId = meeting.ClientId,
                                ScreenNavigation = "client_meeting_details_view",
                                IsCreatedByMe = "false",
                                ModuleId = meeting.Id
                            });

                            // The push payload repeats the record's title, body and screen, and
                            // passes the meeting id as a string.
                            var notificationClient = new FcmNotification
                            {
                                Data = new NotificationParameters
                                {
                                    ScreenNavigation = "client_meeting_details_view",
                                    MeetingId = meeting.Id.ToString(),
                                    IsCreatedByMe = "false"
                                },
                                Notification = new NotificationMsgModel
                                {
                                    Title = NotificationMessageResources.MeetingCancel,
                                    Body = string.Format(NotificationMessageResources.MeetingCancelled, caregiverName)
                                }
                            };
                            // Sent inside the loop, so push messages go out before the meeting
                            // changes are saved.
                            await _notificationRepository.SendNotification(meeting.ClientId, notificationClient, (byte)NotificationType.Normal, (byte)UserType.Client);

                            // The caregiver-facing record names the client, using the name looked
                            // up for this meeting's ClientId.
                            notifications.Add(new NotificationRequest
                            {
                                NotificationType = (byte)NotificationType.Normal,
                                Title = NotificationMessageResources.MeetingCancel,
                                Message = string.Format(NotificationMessageResources.MeetingCancelled, clientName.ClientFullName),
                                CreatedBy = meeting.ClientId,
                                UserId = meeting.CaregiverId,
                                ScreenNavigation = "caregiver_meeting_details_view",
                                IsCreatedByMe = "false",
                                ModuleId = meeting.Id
                            });

                            // The caregiver payload differs from the client one only in its screen
                            // name and in the name shown in the body.
                            var notificationCaregiver = new FcmNotification
                            {
                                Data = new NotificationParameters
                                {
                                    ScreenNavigation = "caregiver_meeting_details_view",
                                    MeetingId = meeting.Id.ToString(),
                                    IsCreatedByMe = "false"
                                },
                                Notification = new NotificationMsgModel
                                {
                                    Title = NotificationMessageResources.MeetingCancel,
                                    Body = string.Format(NotificationMessageResources.MeetingCancelled, clientName.ClientFullName)
                                }
                            };
                            // Goes to meeting.CaregiverId, which the query has already matched to
                            // caregiverID.
                            await _notificationRepository.SendNotification(meeting.CaregiverId, notificationCaregiver, (byte)NotificationType.Normal, (byte)UserType.Caregiver);
                        }

                        // Bulk save meeting notes
                        await _context.MeetingsNotes.AddRangeAsync(meetingNotes);

                        // Save all meeting changes
                        await _context.SaveChangesAsync();


                        // Records are added concurrently after the save. If any of them faults,
                        // the catch turns the call into an error response even though the meetings
                        // are already cancelled.
                        await Task.WhenAll(notifications.Select(n => _notificationRepository.AddNotification(n)));
                    }
                }
                // The same return code that chose the cancellation branch picks the response.
                switch (returnValue)
                {
                    // -1 reports the caregiver as not found (404).
                    case -1:
                        response.Status = false;
                        response.Code = Convert.ToInt32(HttpStatusCode.NotFound);
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                        break;
                    // 1 is success whether the flag was set or cleared.
                    case 1:
                        response.Message = string.Format(CommonResources.StatusUpdatedSuccessfully, CommonResources.CaregiverText);
                        break;
                    // Any other code, for example 0, is treated as a server error (500).
                    default:
                        response.Status = false;
                        response.Code = Convert.ToInt32(HttpStatusCode.InternalServerError);
                        response.Message = CommonResources.SomethingWentWrongErrorMsg;
                        break;
                }
            }
            catch (Exception)
            {
                // Catches failures from the procedure, the meeting query, the save or the
                // notification calls alike, so callers always receive a response object.
                response.Status = false;
                response.Code = Convert.ToInt32(HttpStatusCode.InternalServerError);
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }

            return response;
        }
    }
}
