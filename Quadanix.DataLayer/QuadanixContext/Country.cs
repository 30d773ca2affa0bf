/*
 * Lists a country with its code, an active flag and phone format data kept as strings: a
 * description, a structure and a regex. ClientDetail's nullable CountryId matches the int
 * CountryId here, and the country also links to its agencies and states.
 */
using System.Collections.Generic;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class Country
{
    public int CountryId { get; set; }

    public string CountryName { get; set; }

    public string CountryCode { get; set; }

    public bool Status { get; set; }

    public string PhoneFormatDescription { get; set; }

    public string PhoneFormatStructure { get; set; }

    public string PhoneFormatRegexStructure { get; set; }

    public string PhoneInternationalCode { get; set; }

    public virtual ICollection<Agency> Agencies { get; set; } = new List<Agency>();

    public virtual ICollection<ClientDetail> ClientDetails { get; set; } = new List<ClientDetail>();

    public virtual ICollection<State> States { get; set; } = new List<State>();
}
