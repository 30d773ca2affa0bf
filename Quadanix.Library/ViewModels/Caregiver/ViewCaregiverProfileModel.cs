/*
 * Caregiver profile as shown to others. Nearly every column is nullable, so absent values stay
 * null rather than zero. Verification and association flags are added, and DocumentsList takes the
 * CaregiverDocuments type from the Client namespace.
 */
using Quadanix.Library.ViewModels.Client;

namespace Quadanix.Library.ViewModels.Caregiver
{
    /// <summary>
    /// Row model of sp_GetCaregiverProfileDetailsById: property names are the procedure's column names.
    /// </summary>
    public class ViewCaregiverProfileModel
    {
        public Guid Id { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Bio { get; set; }
        public byte? Gender { get; set; }
        public string? City { get; set; }
        public int? StateId { get; set; }
        public string? Experience { get; set; }
        public string? Expertise { get; set; }
        public decimal? HourlyRate { get; set; }
        public string? ProfilePhotoPath { get; set; }
        public bool? IsIndependentCaregiver { get; set; }
        public bool? IsAssociatedCaregiver { get; set; }
        public bool IsCheckerVerified { get; set; }
        /// <summary>
        /// AgesWorked arrives here as one string, unlike the byte list on
        /// CaregiverProfileBaseViewModel.
        /// </summary>
        public string AgesWorked { get; set; }
        public List<CaregiverDocuments> DocumentsList { get; set; }
    }
}
