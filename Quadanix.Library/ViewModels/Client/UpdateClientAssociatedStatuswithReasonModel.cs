/*
 * Request that sets the status of one client association, found by client and association ids,
 * with an optional reason.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class UpdateClientAssociatedStatuswithReasonModel
    {
        public Guid ClientId { get; set; }
        public int Status { get; set; }
        public Guid ClientAssociatedId { get; set; }
        public string? Reason { get; set; }
    }
}
