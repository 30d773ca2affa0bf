/*
 * Maps a location record, built from Npa, Nxx, Npanxx, city, state, country and zip code, to GMT
 * offsets with and without daylight saving, a byte DstObserved value and coordinates.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class ZipCodeTimezone
{
    public int Id { get; set; }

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

    /// <summary>
    /// Updatedon is the only audit field, and no creator is stored.
    /// </summary>
    public DateTime? Updatedon { get; set; }
}
