/*
 * One list entry that identifies a client by id, unique id, name and profile photo.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class ClientUniqueIdListFOrDDL
    {
        public Guid Id { get; set; }
        public string? UniqueId { get; set; }
        public string? ClientName { get; set; }
        public string? ProfilePhoto { get; set; }
    }
}
