using Hangfire;
using Quadanix.Interface.Repository.MeetingRepository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Quadanix.API.BackgroundJobs
{
    public class CheckoutMeetingNotificationJob
    {
        private readonly IMeetingRepository _meetingRepository;

        public CheckoutMeetingNotificationJob(IMeetingRepository meetingRepository)
        {
            _meetingRepository = meetingRepository;
        }

        [Queue("low")] // 👈 lower priority queue
        public async Task ExecuteCheckoutNotifyAsync()
        {
            var currentLocal = DateTime.Now.Date;
            DateTime utcTimezone = TimeZoneInfo.ConvertTimeToUtc(currentLocal);

            DateTime UTCFromDate = utcTimezone;
            await _meetingRepository.CheckOutNotifyMeetingsAsync(UTCFromDate);
        }


    }

}
