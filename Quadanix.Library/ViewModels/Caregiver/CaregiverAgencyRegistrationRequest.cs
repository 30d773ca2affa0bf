using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Caregiver
{
    /// <summary>
    /// Every field is required. Empty strings are rejected for the string fields.
    /// </summary>
    public class CaregiverAgencyRegistrationRequest
    {
        [Required(AllowEmptyStrings = false, ErrorMessage = "AgencyName is required.")]
        public string AgencyName { get; set; }

        [Required(AllowEmptyStrings = false, ErrorMessage = "Address is required.")]
        public string Address { get; set; }

        /// <summary>
        /// The email must pass the length cap, the pattern, and the EmailAddress check all
        /// together. The pattern allows a top-level domain of 2 or more letters or a 1 to 3 digit
        /// bracketed IP tail.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "Email is required.")]
        [MaxLength(50)]
        [RegularExpression("^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,}|[0-9]{1,3})(\\]?)$", ErrorMessage = "Please enter valid email address.")]
        [EmailAddress]
        public string Email { get; set; }

        [Required(AllowEmptyStrings = false, ErrorMessage = "ContactNumber is required.")]
        public string ContactNumber { get; set; }

        /// <summary>
        /// Nullable so that Required can reject a missing state. AllowEmptyStrings has no effect on
        /// an int.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "State is required.")]
        public int? StateId { get; set; }

        [Required(AllowEmptyStrings = false, ErrorMessage = "City is required.")]
        public string City { get; set; }

        [Required(AllowEmptyStrings = false, ErrorMessage = "PostalCode is required.")]
        public string PostalCode { get; set; }
    }
}
