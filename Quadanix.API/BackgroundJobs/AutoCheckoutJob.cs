/*
 * A Hangfire job on the low-priority queue that finds the previous calendar day in the given
 * system time zone and converts its first and last second to UTC. It then passes that window, the
 * zone's whole-hour offset and its daylight-saving flag to the meeting repository's auto-checkout.
 */
using Hangfire;
using Quadanix.Interface.Repository.MeetingRepository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Quadanix.API.BackgroundJobs
{
    public class AutoCheckoutJob
    {
        private readonly IMeetingRepository _meetingRepository;

        public AutoCheckoutJob(IMeetingRepository meetingRepository)
        {
            _meetingRepository = meetingRepository;
        }

        [Queue("low")] // lower priority queue
        public async Task ExecuteByTimeZone(string timeZoneId)
        {
            var nowLocal = DateTime.Now;

            var timezone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            // The server's local clock is converted into the target zone so that "yesterday" means
            // yesterday there, not on the server.
            DateTime currenttime = TimeZoneInfo.ConvertTime(nowLocal, TimeZoneInfo.Local, timezone);

            var previousDayLocal = currenttime.Date.AddDays(-1);
            // For example, at 10:15 Eastern standard time the window is yesterday 00:00:00 to
            // 23:59:59, which is 05:00:00 to 04:59:59 UTC.
            var endOfPreviousDayLocal = previousDayLocal.AddDays(1).AddSeconds(-1); // 23:59:59

            // convert to UTC for DB query
            var fromUtc = TimeZoneInfo.ConvertTimeToUtc(previousDayLocal, timezone);
            var toUtc = TimeZoneInfo.ConvertTimeToUtc(endOfPreviousDayLocal, timezone);


            // The flag and the offset are both taken at the window's start, so on a clock-change
            // day they reflect midnight.
            bool isDST = timezone.IsDaylightSavingTime(TimeZoneInfo.ConvertTimeFromUtc(fromUtc, timezone));
            var currentDateTimeOffset = TimeZoneInfo.ConvertTime(new DateTimeOffset(fromUtc), timezone);
            // Only the hours component of the offset is used; UTC-05:00 gives -5.
            var offsetHours = currentDateTimeOffset.Offset.Hours;


            await _meetingRepository.AutoCheckoutMeetingsAsync(fromUtc, toUtc, offsetHours, isDST);


        }


    }

}
