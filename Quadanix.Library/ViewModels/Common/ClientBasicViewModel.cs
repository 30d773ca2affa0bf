/*
 * Client account row with names, email, a nullable password value, a status byte and a
 * verification flag; it carries both Id and ClientId.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class ClientBasicViewModel
    {
        public string? ClientFullName { get; set; }
        public Guid ClientId { get; set; }
        public string? Email { get; set; }
        public string? FirstName { get; set; }
        public Guid Id { get; set; }
        public bool IsEmailVerified { get; set; }
        public string? LastName { get; set; }
        public string? MiddleName { get; set; }
        public string? Password { get; set; }
        public byte Status { get; set; }
        public string? UniqueId { get; set; }
    }
}
