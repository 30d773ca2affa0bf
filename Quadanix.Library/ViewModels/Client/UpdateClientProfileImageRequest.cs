/*
 * Carries the new profile image's name, which starts as an empty string rather than null.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Client
{
    public class UpdateClientProfileImageRequest
    {
        public string ImageName { get; set; } = string.Empty;
    }
}
