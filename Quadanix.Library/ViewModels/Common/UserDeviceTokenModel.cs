/*
 * Describes a device: its id, a byte device type, the app version and the FcmToken. Every field
 * except the type is optional.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class UserDeviceTokenModel
    {
        public string? DeviceId { get; set; }
        public byte DeviceType { get; set; }
        public string? CurrentAppVersion { get; set; }
        public string? FcmToken { get; set; }
    }
}
