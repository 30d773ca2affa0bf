/*
 * Editable caregiver profile fields keyed by Id: names, contact, address with optional
 * coordinates, bio, experience, expertise, an optional hourly rate and a resume file path.
 */
namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverProfileBaseViewModel
    {
        public string Address { get; set; }
        /// <summary>
        /// A list of byte values rather than one value; ViewCaregiverProfileModel carries the same
        /// name as a single string.
        /// </summary>
        public List<byte> AgesWorked { get; set; }
        public string AlternatePhone { get; set; }
        public string Bio { get; set; }
        public string City { get; set; }
        public int? CountryId { get; set; }
        /// <summary>
        /// Date of birth is held as nullable text, so the type enforces no date format.
        /// </summary>
        public string? DOB { get; set; }
        public string Experience { get; set; }
        public string Expertise { get; set; }
        public string FirstName { get; set; }
        public byte Gender { get; set; }
        public decimal? HourlyRate { get; set; }
        public Guid Id { get; set; }
        public string LastName { get; set; }
        public decimal? latitude { get; set; }
        public decimal? longitude { get; set; }
        public string MiddleName { get; set; }
        public string Phone { get; set; }
        public string PostalCode { get; set; }
        public string ResumeFilePath { get; set; }
        /// <summary>
        /// Unlike CountryId this is not nullable, so an absent value binds as 0.
        /// </summary>
        public int StateId { get; set; }
    }
}
