/*
 * Names the new profile image; defaults to an empty string, not null.
 */
namespace Quadanix.Library.ViewModels.Caregiver
{
    public class UpdateCaregiverProfileImageRequest
    {
        public string ImageName { get; set; } = string.Empty;
    }
}
