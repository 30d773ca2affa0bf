/*
 * Client profile fields as an agency enters or views them. Only Email is non-nullable; names,
 * contact, address, coordinates, language, photo and the goal list may all be null.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class AgencyClientViewModel
    {
        public string? Address { get; set; }
        public int? Age { get; set; }
        public string? AlternatePhone { get; set; }
        public string? City { get; set; }
        public int? CountryId { get; set; }
        public string Email { get; set; }
        public string? FirstName { get; set; }
        public byte? Gender { get; set; }
        public List<ClientGoalModel>? GoalList { get; set; }
        public string? LastName { get; set; }
        /// <summary>
        /// Coordinates are double here, while the caregiver profile uses decimal.
        /// </summary>
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string? MiddleName { get; set; }
        public string? Phone { get; set; }
        public string? PostalCode { get; set; }
        public string? PreferredLanguage { get; set; }
        public string? ProfilePhoto { get; set; }
        public int? StateId { get; set; }
    }
}
