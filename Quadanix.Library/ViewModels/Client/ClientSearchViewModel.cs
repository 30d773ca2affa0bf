/*
 * One client in a caregiver's search results, with age, distance, an availability summary, and
 * favorite, agency and meeting flags.
 */
namespace Quadanix.Library.ViewModels.Client
{
    /// <summary>
    /// Row model of SP_SearchClientsForCaregiverWithTimeZone.Tables[1]: property names are the procedure's column names.
    /// </summary>
    public class ClientSearchViewModel
    {
        public Guid ClientId { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public int? Age { get; set; }
        public string? Gender { get; set; }
        public string? City { get; set; }
        /// <summary>
        /// Distance arrives as text, so any unit or rounding is already part of the string.
        /// </summary>
        public string? Distance { get; set; }
        public string? ProfilePhotoPath { get; set; }
        public string? AvailableDaysName { get; set; }
        public int? AvailableHours { get; set; }
        public byte? ScheduleType { get; set; }
        public bool IsFavorite { get; set; }
        public bool IsIndependentClient { get; set; }
        public bool IsAssociatedClient { get; set; }
        public bool IsSameAgency { get; set; }
        public bool IsMeetingScheduled { get; set; }
        /// <summary>
        /// The total is repeated on each row, so a page's total can be read from any row, such as
        /// the first; an empty page carries no total.
        /// </summary>
        public int TotalRecordCount { get; set; }
    }
}
