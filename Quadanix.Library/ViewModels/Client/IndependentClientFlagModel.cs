/*
 * Carries independent-client settings: a bare active flag, a setting with active and subscribe
 * flags, and a wrapper whose Details may be null.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class IndependentClientFlagModel
    {
        public bool IsActive { get; set; }
    }
    public class IndependentClientSettingModel
    {
        public bool IsActive { get; set; }
        public bool IsSubscribe { get; set; }
    }
    public class IndependentClientFlagViewModel
    {
        public IndependentClientSettingModel? Details { get; set; }
    }
}
