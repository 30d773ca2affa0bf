namespace Quadanix.DataLayer.QuadanixContext;

/// <summary>
/// Hangfire's own job-parameter table; Hangfire creates and owns it, so it is not part of QuadanixContext.
/// </summary>
public partial class JobParameter
{
    public long JobId { get; set; }

    public string Name { get; set; }

    public string? Value { get; set; }

    public virtual Job Job { get; set; } = null!;
}
