/*
 * Forwards client subscription requests, covering Android and Apple plan data, subscription
 * details and plan status, to an injected IClientSubscriptionRepository, one call per method with
 * arguments in the same order. Its ResponseViewModel is returned unchanged, and the repository is
 * the only state.
 */
using System;
using System.Threading.Tasks;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Services.ClientService;
using Quadanix.Library.ViewModels.ClientSubscriptionPlan;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Service.ClientService
{
    /// <summary>
    /// The implemented interface is IClientSubscription, whose name differs from this class;
    /// registrations resolve it by that interface name.
    /// </summary>
    public class ClientSubscriptionPlanService : IClientSubscription
    {
        private readonly IClientSubscriptionRepository _clientSubscriptionPlanRepository;

        public ClientSubscriptionPlanService(IClientSubscriptionRepository clientSubscriptionPlanRepository)
        {
            _clientSubscriptionPlanRepository = clientSubscriptionPlanRepository;
        }

        public async Task<ResponseViewModel> AndroidSubscriptionPlan(SubscriptionRequest request, Guid userId)
        {
            try
            {
                // The Android, detail and Apple methods all take the same SubscriptionRequest;
                // which store's data it is treated as is decided only by the repository method
                // chosen.
                return await _clientSubscriptionPlanRepository.AndroidSubscriptionPlan(request, userId);
            }
            catch (Exception)
            {
                // The bare throw rethrows with the original stack trace, leaving the caller's view
                // of the failure unchanged.
                throw;
            }
        }
        public async Task<ResponseViewModel> GetClientSubscriptionDetail(SubscriptionRequest request, Guid userId)
        {
            try
            {
                return await _clientSubscriptionPlanRepository.GetClientSubscriptionDetail(request, userId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<ResponseViewModel> GetAppleSubscriptionAsync(SubscriptionRequest request, Guid userId)
        {
            // No try/catch here, yet the behaviour on failure is the same, since the wrapped
            // methods only rethrow.
            return await _clientSubscriptionPlanRepository.GetAppleSubscriptionAsync(request, userId);
        }

        public async Task<ResponseViewModel> GetUserSubscriptionPlanStatusAsync(Guid userId)
        {
            // Needs only the user id and no request model; the status is read through the
            // repository on every call.
            return await _clientSubscriptionPlanRepository.GetUserSubscriptionPlanStatusAsync(userId);
        }
    }
}
