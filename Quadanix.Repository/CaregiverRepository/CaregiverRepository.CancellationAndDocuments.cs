/*
 * Cancels a caregiver's meeting and returns a caregiver's additional documents, each result
 * wrapped in a ResponseViewModel with an HTTP-style code. Cancellation loads the meeting through
 * the shared _context and lets _commonRepository expire it first. It then marks the meeting
 * cancelled, adds the caregiver's note and writes both in one SaveChangesAsync call. Only after
 * that save does it notify the client twice, once as a stored notification and once as an FCM
 * push. When the caregiver's and client's approved, active agencies match, it also stores a
 * notification for that agency's admin user. The documents call delegates to
 * GetCaregiverAdditionalDocumentsAsync and wraps the list it returns.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;
using Quadanix.Repository.CommonRepository;
using Quadanix.Repository.NotificationRepository;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository : ICaregiverRepository
    {
        /// <summary>
        /// Returns 404 when the meeting id is unknown, 410 when the expiry check reports a change,
        /// and 200 after cancelling. The caregiverId argument becomes the editor, the note author
        /// and the notification creator, while the caregiver name shown in messages is looked up
        /// from meeting.CaregiverId.
        /// </summary>
        public async Task<ResponseViewModel> CancelCareGiverMeetingsAsync(Guid caregiverId, Guid meetingId, string cancellationNote)
        {
            var response = new ResponseViewModel();

            // Get the current meeting
            var meeting = await _context.Meetings.FindAsync(meetingId);
            if (meeting == null)
            {
                response.Code = 404;
                response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                response.Status = false;
                return response;
            }

            // Check and expire the meeting if needed
            bool statusUpdatedToExpired = await _commonRepository.CheckAndExpireMeetingAsync(meetingId, caregiverId);

            // If the meeting expired, return a special response
            if (statusUpdatedToExpired)
            {
                // A true result stops the cancellation here, so this method saves no status change
                // or note for the meeting.
                response.Code = 410; // Gone
                response.Message = CommonResources.MeetingExpired;
                response.Status = false;
                return response;
            }

            // The status change, audit fields and new note stay pending on the context until the
            // save below, so they are written in the same call.
            meeting.MeetingStatus = (byte)MeetingStatus.Cancelled;
            meeting.UpdatedOn = DateTime.UtcNow;
            meeting.UpdatedBy = caregiverId;

            var note = new MeetingsNote
            {
                Id = Guid.NewGuid(),
                MeetingId = meetingId,
                Notes = cancellationNote,
                IsCaregiverNotes = true,
                IsClientNotes = false,
                CreatedOn = DateTime.UtcNow,
                CreatedBy = caregiverId
            };
            _context.MeetingsNotes.Add(note);

            // Notifications go out only after this save completes; if it throws, neither the
            // client nor the agency is notified.
            await _context.SaveChangesAsync();

            var caregiver = await _commonRepository.GetCaregiverAsync(meeting.CaregiverId);
            // The stored notification and the FCM push below share title, body and screen target,
            // so the in-app entry matches the push the client receives.
            await _notificationRepository.AddNotification(new NotificationRequest()
            {
                NotificationType = (byte)NotificationType.ScreenRelated,
                Title = NotificationMessageResources.MeetingCancel,
                Message = string.Format(NotificationMessageResources.MeetingCancelled, caregiver.CaregiverFullName),
                CreatedBy = caregiverId,
                UserId = meeting.ClientId,
                ScreenNavigation = "client_meeting_details_view",
                IsCreatedByMe = "false",
                ModuleId = meeting.Id,
            });
            var notification = new FcmNotification();
            var notificationParameter = new NotificationParameters();
            notificationParameter.ScreenNavigation = "client_meeting_details_view";
            // The push payload carries the meeting id as a string, the same meeting the stored
            // notification references through ModuleId.
            notificationParameter.MeetingId = meetingId.ToString();
            notificationParameter.IsCreatedByMe = "false";
            notification.Data = notificationParameter;
            notification.Notification = new NotificationMsgModel()
            {
                Title = NotificationMessageResources.MeetingCancel,
                Body = string.Format(NotificationMessageResources.MeetingCancelled, caregiver.CaregiverFullName)
            };
            // Targets meeting.ClientId with the client user type, the same user the stored
            // notification was written for.
            await _notificationRepository.SendNotification(meeting.ClientId, notification, (byte)NotificationType.ScreenRelated, (byte)UserType.Client);

            // Each lookup takes the first approved, active agency association, using synchronous
            // FirstOrDefault unlike the async queries inside the branch.
            var caregiverAgencyId = _context.CaregiversAssociatedAgencies.Where(x => x.CaregiversId == caregiverId && x.ApprovalStatus == (byte)ApprovalStatus.Approve && x.Status == (byte)Status.Active).Select(x => x.AgencyId).FirstOrDefault();
            var clientAgencyId = _context.ClientAssociatedAgencies.Where(x => x.ClientId == meeting.ClientId && x.ApprovalStatus == (byte)ApprovalStatus.Approve && x.Status == (byte)Status.Active).Select(x => x.AgencyId).FirstOrDefault();
            if (caregiverAgencyId == clientAgencyId)
            {
                // Matches the agency's active role whose lowercased name equals "admin", then the
                // admin user holding that role; UserId receives whatever id the second query
                // returns.
                var agencyRole = await _context.AgencyRoles.Where(x => x.RoleName.ToLower() == "admin" && x.Status == (byte)Status.Active && x.AgencyId == caregiverAgencyId).Select(x => x.Id).FirstOrDefaultAsync();
                var userId = await _context.AgencyUsers.Where(x => x.AgencyId == caregiverAgencyId && x.IsAgencyAdmin == true && x.RoleId == agencyRole).Select(x => x.Id).FirstOrDefaultAsync();
                var client = await _commonRepository.GetClientAsync(meeting.ClientId);
                await _notificationRepository.AddNotification(new NotificationRequest()
                {
                    NotificationType = 2,
                    Title = NotificationMessageResources.MeetingCancel,
                    Message = string.Format(NotificationMessageResources.AgencyMeetCancel, client.ClientFullName, caregiver.CaregiverFullName),
                    CreatedBy = caregiverId,
                    UserId = userId,
                    ModuleId = meeting.Id,
                    ScreenNavigation = "/intro-meetings/view/"
                });
            }
            response.Code = 200;
            response.Message = CommonResources.MeetingCancelledSuccess;
            response.Status = true;
            return response;
        }
        /// <summary>
        /// Always answers with code 200 and an empty message, so an empty document list still
        /// counts as success.
        /// </summary>
        public async Task<ResponseViewModel> GetCareGiverDocumentsAsync(Guid userId)
        {
            var response = new ResponseViewModel();
            List<CaregiverDocumentsViewModel> data = await GetCaregiverAdditionalDocumentsAsync(userId);   
            response.Code = 200;
            response.Message = "";
            response.Status = true;
            response.Data = data;
            return response;

        }
    }
}
