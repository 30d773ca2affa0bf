/*
 * Marks a caregiver for a client; only Caregiver has a navigation, and IsFavorite lets a row exist
 * while set to false.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class ClientFavouriteCaregiver
{
    public Guid Id { get; set; }

    public Guid ClientId { get; set; }

    public Guid CaregiverId { get; set; }

    public DateTime? CreatesOn { get; set; }

    public bool IsFavorite { get; set; }

    public virtual Caregiver Caregiver { get; set; }
}
