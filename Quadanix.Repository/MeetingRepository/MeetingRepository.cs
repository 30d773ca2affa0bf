/*
 * Runs scheduled meeting maintenance by calling three stored procedures through the EF Core
 * context. One cancels meetings that expired in a UTC window. One marks meetings whose checkout
 * time has passed. One returns caregiver and meeting pairs that still need a checkout reminder.
 * For each returned pair the reminder is first saved through the notification repository and then
 * pushed to that caregiver's devices. Every method catches and logs its own exceptions, so a
 * failed run ends quietly and the caller receives no error.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.MeetingRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Enumeration;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Notification;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Quadanix.Repository.MeetingRepository
{
    public class MeetingRepository : IMeetingRepository
    {
        private readonly ILogger<MeetingRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly INotificationRepository _notificationRepository;

        public MeetingRepository(ILogger<MeetingRepository> logger, QuadanixContext context, INotificationRepository notificationRepository)
        {
            _logger = logger;
            _context = context;
            _notificationRepository = notificationRepository;
        }

        /// <summary>
        /// The window bounds, offset and daylight flag go to the procedure unchanged, and the
        /// procedure decides which meetings fall in the window and how the offset applies. The
        /// procedure is told to mark those meetings with the SystemAutoCancel job status and the
        /// auto-cancel note from the resources.
        /// </summary>
        public async Task CancelExpiredMeetingsAsync(DateTime startUtc, DateTime endUtc, int offset, bool isDaylight)
        {
            try
            {
                await _context.Database.ExecuteSqlRawAsync(
                        "EXEC dbo.sp_AutoCancelExpiredMeetings @StartUtc, @EndUtc, @currentOffset, @IsDaylight, @ScheduleJobStatus,@Note",
                        new SqlParameter("@StartUtc", startUtc),
                        new SqlParameter("@EndUtc", endUtc),
                        new SqlParameter("@currentOffset", offset),
                        new SqlParameter("@IsDaylight", isDaylight),
                        new SqlParameter("@ScheduleJobStatus", Enums.ScheduleJobStatus.SystemAutoCancel),
                        new SqlParameter("@Note", Library.Resources.CommonResources.MeetingAutoCancelledMsg)
                    );
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller cannot tell a failed run
                // from one that cancelled nothing.
                _logger.LogError(ex, "Error occurred while canceling expired meetings");
            }
        }


        public async Task CheckOutNotifyMeetingsAsync(DateTime currentUtc)
        {
            try
            {
                var parametersGet = new[]
                {
                    new SqlParameter("@CurrentUtc", currentUtc)
                };

                // EF maps the procedure's result set onto CaregiverIdResult, so its columns have
                // to match the CaregiverId and MeetingId properties. AsNoTracking keeps these
                // read-only rows out of the change tracker.
                var result = await _context.Set<CaregiverIdResult>()
                                .FromSqlRaw("EXEC dbo.sp_AutoCheckOutNotifyMeetings @CurrentUtc", parametersGet)
                                .AsNoTracking()
                                .ToListAsync();

                if (result.Count > 0)
                {
                    // Each row causes two steps in order: the saved notification record, then the
                    // push. A caregiver with three meetings still open gets three records and
                    // three pushes.
                    foreach (CaregiverIdResult carId in result)
                    {
                        // save notification
                        await _notificationRepository.AddNotification(new NotificationRequest()
                        {
                            NotificationType = (byte)Enums.NotificationType.CheckOut,
                            Title = Library.Resources.NotificationMessageResources.NotificationCheckOut,
                            Message = Library.Resources.NotificationMessageResources.MeetingForgotCheckout,
                            CreatedBy = carId.CaregiverId,
                            UserId = carId.CaregiverId,
                            ModuleId = carId.MeetingId,
                            IsCreatedByMe = "false",
                            ScreenNavigation = "caregiver_meeting_details_view"
                        });
                        // send PUSH notification
                        FcmNotification fcm = new FcmNotification();
                        // The push data carries the same screen name, meeting id and created-by
                        // flag as the saved record.
                        NotificationParameters Param = new NotificationParameters();
                        Param.ScreenNavigation = "caregiver_meeting_details_view";
                        Param.MeetingId = carId.MeetingId.ToString();
                        Param.IsCreatedByMe = "false";
                        fcm.Data = Param;
                        fcm.Notification = new NotificationMsgModel
                        {
                            Title = Library.Resources.NotificationMessageResources.NotificationCheckOut,
                            Body = Library.Resources.NotificationMessageResources.MeetingForgotCheckout
                        };
                        // Tokens are looked up under the Caregiver user type only.
                        // SendNotification logs its own failures, so a push error does not stop
                        // the loop.
                        await _notificationRepository.SendNotification(carId.CaregiverId, fcm, (byte)Enums.NotificationType.CheckOut, (int)Enums.UserType.Caregiver);

                    } //end loop   
                }
            }
            catch (Exception ex)
            {
                // An exception that reaches this point, for example from the procedure call, ends
                // the loop and skips every remaining row.
                _logger.LogError(ex, "Error occurred while checking out notify meetings");
            }
        }

        /// <summary>
        /// This works like CancelExpiredMeetingsAsync but uses the SystemCheckoutTimePassed status
        /// and passes no note.
        /// </summary>
        public async Task AutoCheckoutMeetingsAsync(DateTime startUtc, DateTime endUtc, int offset, bool isDaylight)
        {
            try
            {
                await _context.Database.ExecuteSqlRawAsync(
                    "EXEC dbo.sp_AutoCheckoutMeetings @StartUtc, @EndUtc, @currentOffset, @IsDaylight, @ScheduleJobStatus",
                    new SqlParameter("@StartUtc", startUtc),
                    new SqlParameter("@EndUtc", endUtc),
                    new SqlParameter("@currentOffset", offset),
                    new SqlParameter("@IsDaylight", isDaylight),
                      new SqlParameter("@ScheduleJobStatus", Enums.ScheduleJobStatus.SystemCheckoutTimePassed)
                );

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while AutoCheckout completed meetings");
            }
        }
    }
}
