/*
 * One caregiver availability entry: day, start time, end time and display text, all strings.
 */
namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    public class CaregiverAvailabilityViewModel
    {
        public string Day { get; set; }
        public string Display { get; set; }
        public string EndTime { get; set; }
        public string StartTime { get; set; }
    }
}
