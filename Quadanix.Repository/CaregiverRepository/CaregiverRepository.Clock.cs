/*
 * Records a caregiver's check-in or check-out on one of their meetings and, on check-out, marks
 * the meeting completed and notifies the people involved. The meeting is loaded through _context,
 * then the code branches on isCheckIn. Check-in first asks _commonRepository whether the meeting
 * has expired, then enforces a 15-minute early window. Check-out requires an earlier check-in and
 * no earlier check-out, then creates stored notifications for the client and caregiver, sends a
 * push to the client, and notifies an agency admin when both parties share an approved, active
 * agency. Both paths end by setting the audit fields and making a single SaveChangesAsync call.
 */
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Common;
using Quadanix.DataLayer.QuadanixContext;
using Microsoft.EntityFrameworkCore;
using Quadanix.Library.ViewModels.Notification;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository : ICaregiverRepository
    {
        /// <summary>
        /// Records a check-in or check-out for a meeting that belongs to this caregiver. It returns
        /// 404 if the meeting is not found, 410 if it has expired, 400 if check-in is too early or
        /// check-out comes without a check-in or a second time, 500 on an exception, and 200 on
        /// success.
        /// </summary>
        public async Task<ResponseViewModel> ClockAsync(Guid meetingId, Guid caregiverId, bool isCheckIn)
        {
            ResponseViewModel responseViewModel = new ResponseViewModel();
            try
            {
                // Filtering on both the meeting id and the caregiver id means a meeting owned by
                // another caregiver gives the same 404 as a meeting that does not exist.
                var meeting = await _context.Meetings.FirstOrDefaultAsync(m => m.Id == meetingId && m.CaregiverId == caregiverId);
                if (meeting == null)
                {
                    responseViewModel.Status = false;
                    responseViewModel.Code = 404;
                    responseViewModel.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                    return responseViewModel;
                }

                // Only the UTC time of day is kept, so ClockIn and ClockOut hold no date part.
                var currentTime = TimeOnly.FromDateTime(DateTime.UtcNow);

                if (isCheckIn)
                {
                    // The expiry check runs only on check-in; when it returns true, the method
                    // returns 410 before changing any meeting field.
                    if (await _commonRepository.CheckAndExpireMeetingAsync(meetingId, caregiverId))
                    {
                        responseViewModel.Code = 410;
                        responseViewModel.Message = CommonResources.MeetingExpired;
                        responseViewModel.Status = false;
                        return responseViewModel;
                    }
                    // Check-in opens 15 minutes before the start: a start of 10:00 allows check-in
                    // from 09:45, so a call at 09:40 UTC gets 400. A null StartDateTime falls back
                    // to DateTime.MinValue, so that meeting is never too early.
                    var allowedCheckInTime = meeting.StartDateTime?.AddMinutes(-15) ?? DateTime.MinValue;
                    if (DateTime.UtcNow < allowedCheckInTime)
                    {
                        responseViewModel.Status = false;
                        responseViewModel.Code = 400;
                        responseViewModel.Message = CommonResources.CheckInTooEarly;
                        return responseViewModel;
                    }

                    // Check-in only sets ClockIn; MeetingStatus is left unchanged here.
                    meeting.ClockIn = currentTime;
                }
                else
                {
                    // Check-out needs a check-in and happens once.
                    if (meeting.ClockIn == null || meeting.ClockOut != null)
                    {
                        // One message covers both cases, a missing check-in and a repeated
                        // check-out.
                        responseViewModel.Status = false;
                        responseViewModel.Code = 400;
                        responseViewModel.Message = CommonResources.CareGiverAlreadyCheckOutMessage;
                        return responseViewModel;
                    }
                    meeting.ClockOut = currentTime;
                    // The meeting is marked completed at check-out, before any notification call
                    // runs.
                    meeting.MeetingStatus = (byte)MeetingStatus.Completed;
                    // The caregiver's full name goes into the client's stored notification, the
                    // push body and the agency message.
                    var caregiverData = await _commonRepository.GetCaregiverAsync(caregiverId, null);

                    // Notify the client about meeting completion
                    await _notificationRepository.AddNotification(new NotificationRequest()
                    {
                        NotificationType = 1,
                        Title = NotificationMessageResources.MeetingComplete,
                        Message = string.Format(
                            NotificationMessageResources.MeetingCompleted,
                            caregiverData.CaregiverFullName
                        ),
                        CreatedBy = caregiverId,
                        UserId = meeting.ClientId,
                        ScreenNavigation = "client_meeting_details_view",
                        IsCreatedByMe = "false",
                        ModuleId = meeting.Id
                    });

                    // The push payload repeats the stored notification's title, body and
                    // navigation target, and carries the meeting id as a string.
                    FcmNotification notification = new FcmNotification
                    {
                        Data = new NotificationParameters
                        {
                            ScreenNavigation = "client_meeting_details_view",
                            MeetingId = meeting.Id.ToString(),
                            IsCreatedByMe = "false"
                        },
                        Notification = new NotificationMsgModel
                        {
                            Title = NotificationMessageResources.MeetingComplete,
                            Body = string.Format(NotificationMessageResources.MeetingCompleted, caregiverData.CaregiverFullName)
                        }
                    };

                    await _notificationRepository.SendNotification(meeting.ClientId, notification, 1, 2);
                    // The client's full name goes into the caregiver's stored notification and the
                    // agency message.
                    var clientData = await _commonRepository.GetClientAsync(meeting.ClientId, null);

                    // Notify the caregiver about meeting completion
                    await _notificationRepository.AddNotification(new NotificationRequest()
                    {
                        NotificationType = 1,
                        Title = NotificationMessageResources.MeetingComplete,
                        Message = string.Format(
                            NotificationMessageResources.MeetingCompleted,
                            clientData.ClientFullName
                        ),
                        CreatedBy = meeting.ClientId,
                        UserId = meeting.CaregiverId,
                        ScreenNavigation = "caregiver_meeting_details_view",
                        IsCreatedByMe = "false",
                        ModuleId = meeting.Id
                    });

                    //If meeting've come through agency pool - based on approval-process, need to inform agency admin also
                    var caregiverAgencyId = _context.CaregiversAssociatedAgencies
                        .Where(x => x.CaregiversId == caregiverId && x.ApprovalStatus == (byte)ApprovalStatus.Approve && x.Status == (byte)Status.Active)
                        .Select(x => x.AgencyId).FirstOrDefault();

                    // Both agency lookups run synchronously and each takes the first association
                    // that is approved and active, so a party with several such agencies is
                    // matched on that first row only.
                    var clientAgencyId = _context.ClientAssociatedAgencies
                      .Where(x => x.ClientId == meeting.ClientId && x.ApprovalStatus == (byte)ApprovalStatus.Approve && x.Status == (byte)Status.Active)
                        .Select(x => x.AgencyId).FirstOrDefault();

                    // The null check stops two parties with no agency from matching on null ==
                    // null; only a shared, non-null agency notifies an admin.
                    if (caregiverAgencyId != null && caregiverAgencyId == clientAgencyId)
                    {
                        // The admin role is found by a lower-cased name compare against "admin"
                        // among the agency's active roles.
                        var agencyRole = await _context.AgencyRoles
                            .Where(x => x.RoleName.ToLower() == "admin" && x.Status == (byte)Status.Active && x.AgencyId == caregiverAgencyId)
                            .Select(x => x.Id).FirstOrDefaultAsync();

                        // The recipient is an agency user flagged as agency admin who also holds
                        // that admin role id.
                        var agencyAdminUserId = await _context.AgencyUsers
                            .Where(x => x.AgencyId == caregiverAgencyId && x.IsAgencyAdmin == true && x.RoleId == agencyRole)
                            .Select(x => x.Id).FirstOrDefaultAsync();

                        // This notification uses type 2 and a route-style navigation path, unlike
                        // the type 1 notifications to the client and caregiver.
                        await _notificationRepository.AddNotification(new NotificationRequest()
                        {
                            NotificationType = 2,
                            Title = NotificationMessageResources.MeetingComplete,
                            Message = string.Format(
                                NotificationMessageResources.AgencyMeetCimplete,
                                clientData.ClientFullName,
                                caregiverData.CaregiverFullName
                            ),
                            CreatedBy = caregiverId,
                            UserId = agencyAdminUserId,
                            ModuleId = meeting.Id,
                            ScreenNavigation = "/intro-meetings/view/"
                        });
                    }
                }

                // Both branches reach this point; the early returns above skip the audit fields
                // and the save.
                meeting.UpdatedOn = DateTime.UtcNow;
                meeting.UpdatedBy = caregiverId;
                // The meeting changes are written only by this call, which runs after every
                // notification call on the check-out path.
                await _context.SaveChangesAsync();

                responseViewModel.Status = true;
                responseViewModel.Code = 200;
                responseViewModel.Message = isCheckIn
                    ? CommonResources.Checkedinsuccessfully
                    : CommonResources.Checkedoutsuccessfully;
            }
            catch (Exception ex)
            {
                // Any exception, including one from a lookup or a notification call, becomes a 500
                // whose message is the exception's own text.
                responseViewModel.Status = false;
                responseViewModel.Code = 500;
                responseViewModel.Message = ex.Message;
            }

            // The success result and the catch result both leave the method through this single
            // return.
            return responseViewModel;
        }
    }
}
