/*
 * Checks that the auto-checkout and cancel jobs give the meeting repository the right window for
 * each US time zone. Each call must pass the UTC bounds of the zone's previous local day, the
 * zone's whole-hour UTC offset and its daylight-saving flag. Recorder stands in for the repository
 * and only records those arguments.
 */
using Quadanix.API.BackgroundJobs;
using Quadanix.Interface.Repository.MeetingRepository;

namespace Quadanix.Tests;

public class NightlyJobTests
{
    /// <summary>
    /// Both recorded methods append to the same Calls list, so each Recorder instance is given to
    /// only one job. Checkout notifications are ignored.
    /// </summary>
    private sealed class Recorder : IMeetingRepository
    {
        public List<(DateTime From, DateTime To, int Offset, bool Daylight)> Calls { get; } = new();

        public Task AutoCheckoutMeetingsAsync(DateTime startUtc, DateTime endUtc, int offset, bool isDaylight)
        {
            Calls.Add((startUtc, endUtc, offset, isDaylight));
            return Task.CompletedTask;
        }

        public Task CancelExpiredMeetingsAsync(DateTime startUtc, DateTime endUtc, int offset, bool isDaylight)
        {
            Calls.Add((startUtc, endUtc, offset, isDaylight));
            return Task.CompletedTask;
        }

        public Task CheckOutNotifyMeetingsAsync(DateTime currentUtc) => Task.CompletedTask;
    }

    [Fact]
    public async Task Each_zone_job_takes_its_zone_previous_day_and_offset()
    {
        var zones = new[] { "Eastern Standard Time", "Central Standard Time", "Mountain Standard Time", "Pacific Standard Time" };
        var checkout = new Recorder();
        var cancel = new Recorder();
        var cancelJob = new CancelMeetingJob(cancel);
        // The checkout runs and the four cancel runs both follow the order of zones, which the
        // ordered comparison below relies on.
        foreach (var zone in zones)
            await new AutoCheckoutJob(checkout).ExecuteByTimeZone(zone);
        await cancelJob.ExecuteESTAsync();
        await cancelJob.ExecuteCSTAsync();
        await cancelJob.ExecuteMSTAsync();
        await cancelJob.ExecutePSTAsync();

        var expected = zones.Select(zone =>
        {
            var timezone = TimeZoneInfo.FindSystemTimeZoneById(zone);
            // The start is midnight of the zone's previous local day, converted to UTC. The end is
            // one second before the next midnight. For example, for Eastern in winter a local day
            // of 00:00 gives 05:00 UTC to 04:59:59 UTC the next day, with an offset of -5.
            var from = TimeZoneInfo.ConvertTimeToUtc(TimeZoneInfo.ConvertTime(DateTime.UtcNow, timezone).Date.AddDays(-1), timezone);
            return (from, from.AddDays(1).AddSeconds(-1), (int)timezone.GetUtcOffset(from).TotalHours, timezone.IsDaylightSavingTime(from));
        }).ToList();
        Assert.Equal(expected, checkout.Calls);
        Assert.Equal(expected, cancel.Calls);
    }
}
