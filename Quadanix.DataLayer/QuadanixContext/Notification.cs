/*
 * Holds one notification for the user in Userid, with a byte type code, a send date, an optional
 * read flag, an optional title and screen target, and optional creation stamps.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class Notification
{
    public Guid Id { get; set; }

    public byte Notificationtype { get; set; }

    public string Message { get; set; } = null!;

    public DateTime Senddate { get; set; }

    public Guid Userid { get; set; }

    public bool? Isread { get; set; }

    public DateTime? Createddate { get; set; }

    public Guid? Createdby { get; set; }

    public Guid? Moduleid { get; set; }

    public string? Title { get; set; }

    public string? IsCreatedByMe { get; set; }

    public string? ScreenNavigation { get; set; }
}
