/*
 * Identifies a client and one of its associations for removal.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class DeleteClientAssociatedStatuswithReasonModel
    {
        public Guid ClientId { get; set; }
        public Guid ClientAssociatedId { get; set; }
    }
}
