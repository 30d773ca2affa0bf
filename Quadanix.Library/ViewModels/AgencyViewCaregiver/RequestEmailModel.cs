/*
 * Carries one email address. Its empty default fails [Required], so a value must be supplied.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    public class RequestEmailModel
    {
        [Required]
        public string Email { get; set; } = string.Empty;
    }
}
