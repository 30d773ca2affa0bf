/*
 * Country subdivision row keyed by StateId and belonging to one Country through CountryId.
 * Agencies and client details refer to it, and QuadanixContext wires the Country link.
 */
namespace Quadanix.DataLayer.QuadanixContext;

public class State
{
    public int StateId { get; set; }

    public int CountryId { get; set; }

    public string StateName { get; set; } = null!;

    public string StateCode { get; set; } = null!;

    public virtual Country Country { get; set; } = null!;

    public virtual ICollection<Agency> Agencies { get; set; } = new List<Agency>();

    public virtual ICollection<ClientDetail> ClientDetails { get; set; } = new List<ClientDetail>();
}
