namespace Quadanix.DataLayer.QuadanixContext;

/// <summary>
/// Hangfire's own state table; Hangfire creates and owns it, so it is not part of QuadanixContext.
/// </summary>
public partial class State1
{
    public long Id { get; set; }

    public long JobId { get; set; }

    public string Name { get; set; }

    public string? Reason { get; set; }

    public DateTime CreatedAt { get; set; }

    public string? Data { get; set; }

    public virtual Job Job { get; set; } = null!;
}
