/*
 * A low-priority Hangfire job that asks the meeting repository to send checkout notifications from
 * a UTC start time one whole hour before the current hour.
 */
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

        [Queue("low")] // lower priority queue
        public async Task ExecuteCheckoutNotifyAsync()
        {
            var now = DateTime.UtcNow;
            // The minutes are dropped and one hour is subtracted: 14:37 UTC gives 13:00 the same
            // day, and 00:20 UTC gives 23:00 the previous day.
            DateTime utcFromDate = now.Date.AddHours(now.Hour - 1);
            await _meetingRepository.CheckOutNotifyMeetingsAsync(utcFromDate);
        }


    }

}
