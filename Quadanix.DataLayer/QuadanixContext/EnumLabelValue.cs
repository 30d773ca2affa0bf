namespace Quadanix.DataLayer.QuadanixContext;

/// <summary>
/// Display label of one enum value, grouped by enum name (for example GroupName "AgeGroup").
/// </summary>
public class EnumLabelValue
{
    public int Id { get; set; }

    public string GroupName { get; set; } = null!;

    public byte Value { get; set; }

    public string? Name { get; set; }
}
