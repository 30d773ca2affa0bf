/*
 * Declares two request models checked by data annotation attributes. The password change needs a
 * current and a new password. The agency registration needs a name, address, email, contact
 * number, state, city and postal code.
 */
using Quadanix.Library.ViewModels.Common;
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Client
{
    public class ClientChangePassRequestModel
    {
        /// <summary>
        /// Both passwords must be 8 to 50 characters: a 7-character value fails MinLength and a
        /// 51-character value fails MaxLength.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "Current password is required.")]
        [MinLength(8, ErrorMessage = "Minimum 8 characters required")]
        [MaxLength(50, ErrorMessage = "Password length cannot be greater than 50.")]
        public string CurrentPassword { get; set; }
        [Required(AllowEmptyStrings = false, ErrorMessage = "New password is required.")]
        [MinLength(8, ErrorMessage = "Minimum 8 characters required")]
        [MaxLength(50, ErrorMessage = "Password length cannot be greater than 50.")]
        public string NewPassword { get; set; }
    }
    public class ClientAgencyRegistrationRequest
    {
        [Required(AllowEmptyStrings = false, ErrorMessage = "AgencyName is required.")]
        public string AgencyName { get; set; }
        [Required(AllowEmptyStrings = false, ErrorMessage = "Address is required.")]
        public string Address { get; set; }
        [Required(AllowEmptyStrings = false, ErrorMessage = "Email is required.")]
        [MaxLength(50)]
        [RegularExpression(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
            @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))" +
            @"([a-zA-Z]{2,}|[0-9]{1,3})(\]?)$", ErrorMessage = "Please enter valid email address.")]
        [EmailAddress]
        public string Email { get; set; }
        [Required(AllowEmptyStrings = false, ErrorMessage = "ContactNumber is required.")]
        public string ContactNumber { get; set; }
        /// <summary>
        /// StateId is a nullable int, so Required rejects only a missing value. AllowEmptyStrings
        /// has no effect on a non-string property.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "State is required.")]
        public int? StateId { get; set; }
        [Required(AllowEmptyStrings = false, ErrorMessage = "City is required.")]
        public string City { get; set; }
        [Required(AllowEmptyStrings = false, ErrorMessage = "PostalCode is required.")]
        public string PostalCode { get; set; }
        public bool isFromSettings { get; set; } = false;
    }
}
