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




        [Queue("low")] // lower priority queue

        public async Task ExecuteESTAsync()
        {
            await CancelPreviousDayAsync("Eastern Standard Time");
        }

        [Queue("low")] // lower priority queue
        public async Task ExecuteCSTAsync()
        {
            await CancelPreviousDayAsync("Central Standard Time");

        }

        [Queue("low")] // lower priority queue
        public async Task ExecuteMSTAsync()
        {
            await CancelPreviousDayAsync("Mountain Standard Time");
        }

        [Queue("low")] // lower priority queue
        public async Task ExecutePSTAsync()
        {
            await CancelPreviousDayAsync("Pacific Standard Time");
        }

        /// <summary>
        /// Cancels the zone's meetings of its previous local day, for clients whose zip code has
        /// the zone's offset at the start of that day.
        /// </summary>
        private async Task CancelPreviousDayAsync(string windowsTimeZoneId)
        {
            var (utcFrom, utcTo) = GetPreviousDayUtcRange(windowsTimeZoneId);
            var timezone = TimeZoneInfo.FindSystemTimeZoneById(windowsTimeZoneId);
            await _meetingRepository.CancelExpiredMeetingsAsync(utcFrom, utcTo, (int)timezone.GetUtcOffset(utcFrom).TotalHours, timezone.IsDaylightSavingTime(utcFrom));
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
