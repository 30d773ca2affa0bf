/*
 * Links a caregiver to a client through an IsFavorite flag; ClientId has no navigation property
 * here.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CaregiverFavouriteClient
{
    public Guid Id { get; set; }

    public Guid ClientId { get; set; }

    public Guid CaregiverId { get; set; }

    public DateTime? CreatesOn { get; set; }

    public bool IsFavorite { get; set; }

    public virtual Caregiver Caregiver { get; set; } = null!;
}
