
/*
 * Declares scheduled meeting jobs. Two of them scan a UTC window with an offset and a daylight
 * flag; the third takes a single UTC instant.
 */
namespace Quadanix.Interface.Repository.MeetingRepository
{
    public interface IMeetingRepository
    {
        Task AutoCheckoutMeetingsAsync(DateTime startUtc, DateTime endUtc, int offset, bool isDaylight);
        Task CancelExpiredMeetingsAsync(DateTime startUtc, DateTime endUtc, int offset, bool isDaylight);
        Task CheckOutNotifyMeetingsAsync(DateTime currentUtc);
    }
}
