/*
 * Carries an invite token and a new password, and both are required during validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class SetInviteUserPasswordRequestModel
    {
        [Required]
        public string Token { get; set; }

        /// <summary>
        /// AllowEmptyStrings = false makes null, empty and whitespace-only passwords fail with the
        /// given message.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "Please enter password.")]
        public string Password { get; set; }
    }
}
