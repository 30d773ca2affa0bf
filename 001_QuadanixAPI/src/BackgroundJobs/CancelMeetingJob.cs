using Hangfire;
using Quadanix.Interface.Repository.MeetingRepository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Quadanix.API.BackgroundJobs
{
    public class CancelMeetingJob
    {
        private readonly IMeetingRepository _meetingRepository;

        public CancelMeetingJob(IMeetingRepository meetingRepository)
        {
            _meetingRepository = meetingRepository;
        }




        [Queue("low")] // 👈 lower priority queue

        public async Task ExecuteESTAsync()
        {
            var currentLocal = DateTime.Now.Date;
            var previousDayLocal = currentLocal.Date.AddDays(-1);
            DateTime utcTimezone = TimeZoneInfo.ConvertTimeToUtc(previousDayLocal);

            DateTime UTCFromDate = utcTimezone;
                 utcTimezone = utcTimezone.AddHours(24).AddSeconds(-1);
            DateTime UTCToDate = utcTimezone;
            await _meetingRepository.CancelExpiredMeetingsAsync(UTCFromDate, UTCToDate);
        }

        [Queue("low")] // 👈 lower priority queue
        public async Task ExecuteCSTAsync()
        {
            var (utcFrom, utcTo) = GetPreviousDayUtcRange("Central Standard Time");
            await _meetingRepository.CancelExpiredMeetingsAsync(utcFrom, utcTo);

        }

        [Queue("low")] // 👈 lower priority queue
        public async Task ExecuteMSTAsync()
        {
            var (utcFrom, utcTo) = GetPreviousDayUtcRange("Mountain Standard Time");
            await _meetingRepository.CancelExpiredMeetingsAsync(utcFrom, utcTo);
        }

        [Queue("low")] // 👈 lower priority queue
        public async Task ExecutePSTAsync()
        {
            var (utcFrom, utcTo) = GetPreviousDayUtcRange("Pacific Standard Time");
            await _meetingRepository.CancelExpiredMeetingsAsync(utcFrom, utcTo);
        }

        public static (DateTime utcFrom, DateTime utcTo) GetPreviousDayUtcRange(string windowsTimeZoneId)
        {
            var nowLocal = DateTime.Now;

            // Find time zone info
            var timezone = TimeZoneInfo.FindSystemTimeZoneById(windowsTimeZoneId);

            // Current time in that zone
            DateTime currentTimeZone = TimeZoneInfo.ConvertTime(nowLocal, TimeZoneInfo.Local, timezone);

            // Previous day 00:00 to 23:59:59 local time
            var previousDayLocal = currentTimeZone.Date.AddDays(-1);
            var endOfPreviousDayLocal = previousDayLocal.AddDays(1).AddSeconds(-1);

            // Convert to UTC for DB query
            var utcFrom = TimeZoneInfo.ConvertTimeToUtc(previousDayLocal, timezone);
            var utcTo = TimeZoneInfo.ConvertTimeToUtc(endOfPreviousDayLocal, timezone);

            return (utcFrom, utcTo);
        }
    }

}
