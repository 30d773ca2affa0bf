/*
 * Independent caregiver activation flag shapes: a bare IsActive, and a settings record adding
 * LatestStatus, wrapped under Details.
 */
namespace Quadanix.Library.ViewModels.Caregiver
{
    public class IndependentCaregiverFlagModel
    {
        public bool IsActive { get; set; }
    }

    public class IndependentCaregiverSettingModel
    {
        public string? LatestStatus { get; set; } = null;
        public bool IsActive { get; set; } = false;
    }

    public class IndependentCaregiverFlagViewModel
    {
        public IndependentCaregiverSettingModel Details { get; set; }
    }
}
