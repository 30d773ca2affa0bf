namespace Quadanix.Library.ViewModels.Agency
{
    /// <summary>
    /// An agency proposed to the platform by an administrator.
    /// </summary>
    public class CreateAgencyLeadModel
    {
        public string? AgencyName { get; set; }
        public string? Email { get; set; }
        public string? Phone { get; set; }
        public string? AlternatePhone { get; set; }
        public string? Address { get; set; }
        public string? City { get; set; }
        public int? StateId { get; set; }
        public string? ZipCode { get; set; }
    }
}
