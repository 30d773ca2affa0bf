/*
 * One responsible party as returned, keyed by Id; every text field may be null.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class ClientPartyViewModel
    {
        public string? Email { get; set; }
        public string? FullName { get; set; }
        public Guid Id { get; set; }
        public string? Phone { get; set; }
        public string? Relationship { get; set; }
    }
}
