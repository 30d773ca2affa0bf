/*
 * Client profile as shown to others: Gender and Goals arrive as text rather than codes or lists,
 * and every field but Id may be null.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class ViewClientProfileModel
    {
        public string? Address { get; set; }
        public int? Age { get; set; }
        public string? City { get; set; }
        public int? CountryId { get; set; }
        public string? FirstName { get; set; }
        public string? Gender { get; set; }
        public string? Goals { get; set; }
        public Guid Id { get; set; }
        public string? LastName { get; set; }
        public string? ProfilePhotoPath { get; set; }
        public int? StateId { get; set; }
    }
}
