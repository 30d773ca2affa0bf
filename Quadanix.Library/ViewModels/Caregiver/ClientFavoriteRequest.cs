/*
 * Sets or clears a client as favorite. Both members are value types, so [Required] always sees a
 * value; an omitted ClientId arrives as Guid.Empty.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class ClientFavoriteRequest
    {
        [Required]
        public Guid ClientId { get; set; }

        [Required]
        public bool IsFavorite { get; set; }
    }
}
