/*
 * Ties a required device id to an optional user, with a user type code, an optional device type,
 * an app version and an optional FCM push token.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class UserDeviceToken
{
    public Guid Id { get; set; }

    public Guid? Userid { get; set; }

    public byte Usertype { get; set; }

    public string DeviceId { get; set; } = null!;

    public byte? Devicetype { get; set; }

    public DateTime? CreatedOn { get; set; }

    public string? CurrentAppVersion { get; set; }

    public string? FcmToken { get; set; }
}
