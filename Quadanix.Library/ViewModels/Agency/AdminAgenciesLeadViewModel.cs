/*
 * Every property is nullable, so a NULL column from either procedure maps to null under
 * ConvertToList rather than to a default such as 0. LeadStatus and UserType are byte codes;
 * StatusText sits beside LeadStatus and StateName beside StateId.
 */
namespace Quadanix.Library.ViewModels.Agency
{
    /// <summary>
    /// Row model of sp_GetAllAgenciesLeadList and sp_GetAgencyLeadById: property names are the procedures' column names.
    /// </summary>
    public class AdminAgenciesLeadViewModel
    {
        public Guid Id { get; set; }
        public string? AgencyName { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? AlternatePhone { get; set; }
        public string? Address { get; set; }
        public string? City { get; set; }
        public int? StateId { get; set; }
        public string? StateName { get; set; }
        public string? ZipCode { get; set; }
        public byte? LeadStatus { get; set; }
        public string? StatusText { get; set; }
        public byte? UserType { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
