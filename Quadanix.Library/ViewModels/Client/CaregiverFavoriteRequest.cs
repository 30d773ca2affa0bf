/*
 * Request body that marks or unmarks a caregiver as a favorite.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Client
{
    public class CaregiverFavoriteRequest
    {
        [Required]
        public Guid CaregiverId { get; set; }

        /// <summary>
        /// Non-nullable bool, so an omitted value is false and still passes the required check.
        /// </summary>
        [Required]
        public bool IsFavorite { get; set; }
    }
}
