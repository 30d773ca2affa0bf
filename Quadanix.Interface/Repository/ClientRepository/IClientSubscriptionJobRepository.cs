/*
 * Declares subscription-checking jobs that return plain Tasks and work directly on
 * ClientPlanDetail data-layer entities rather than view models.
 */
using Quadanix.DataLayer.QuadanixContext;

namespace Quadanix.Interface.Repository.ClientRepository
{
    public interface IClientSubscriptionJobRepository
    {
        Task AutoCheckSubscriptionPlanAsync();
        Task GetAppleSubscriptionAsync(ClientPlanDetail subscription);
        Task ValidateAndUpdateAsync(ClientPlanDetail subscription);
    }
}
