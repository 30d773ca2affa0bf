/*
 * Carries the same location and offset fields as ZipCodeTimezone but declares no Id and no
 * Updatedon, so no property here is named as a key.
 */
namespace Quadanix.DataLayer.QuadanixContext;

public partial class ZipcodetimezoneOld
{
    /// <summary>
    /// Every field is nullable, including Npa and Nxx.
    /// </summary>
    public int? Npa { get; set; }

    public int? Nxx { get; set; }

    public int? Npanxx { get; set; }

    public string? City { get; set; }

    public string? State { get; set; }

    public string? StateIso { get; set; }

    public string? Country { get; set; }

    public string? CountryIso { get; set; }

    public string? ZipCode { get; set; }

    public int? GmtOffset { get; set; }

    public int? GmtOffsetDst { get; set; }

    public byte? DstObserved { get; set; }

    public double? Latitude { get; set; }

    public double? Longitude { get; set; }
}
