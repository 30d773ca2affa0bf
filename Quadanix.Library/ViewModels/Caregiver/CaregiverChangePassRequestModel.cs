/*
 * Change-password request; both fields must be present, not whitespace-only, and 8 to 50
 * characters long, e.g. a 7-character value fails MinLength.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverChangePassRequestModel
    {
        [Required(AllowEmptyStrings = false, ErrorMessage = "Current password is required.")]
        [MinLength(8, ErrorMessage = "Minimum 8 characters required")]
        [MaxLength(50, ErrorMessage = "Password length cannot be greater than 50.")]
        public string CurrentPassword { get; set; }

        [Required(AllowEmptyStrings = false, ErrorMessage = "New password is required.")]
        [MinLength(8, ErrorMessage = "Minimum 8 characters required")]
        [MaxLength(50, ErrorMessage = "Password length cannot be greater than 50.")]
        public string NewPassword { get; set; }
    }
}
