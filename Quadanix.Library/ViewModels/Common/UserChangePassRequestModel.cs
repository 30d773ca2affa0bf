/*
 * Change-password request. Both passwords must be present and 8 to 50 characters long; for
 * example, a 7-character value fails MinLength with its own message. Nothing in the model compares
 * the two values.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Common
{
    public class UserChangePassRequestModel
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
