/*
 * Describes a stored notification message text keyed by an int Id, with optional byte codes for
 * user type, message type and trigger.
 */
namespace Quadanix.DataLayer.QuadanixContext;

public partial class NotificationMessage
{
    public int Id { get; set; }

    public byte? NotificationUserType { get; set; }

    public string Message { get; set; } = null!;

    public byte? NotificationMessageType { get; set; }

    public bool? IsSendToAdmin { get; set; }

    public byte? TriggerType { get; set; }

    public string? NotificationTitle { get; set; }
}
