/*
 * Declares client subscription operations for Android, Apple, the stored detail and plan status,
 * matching IClientSubscriptionRepository signature for signature.
 */
using Quadanix.Library.ViewModels.ClientSubscriptionPlan;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Interface.Services.ClientService
{
    public interface IClientSubscription
    {
        Task<ResponseViewModel> AndroidSubscriptionPlan(SubscriptionRequest request, Guid userId);
        Task<ResponseViewModel> GetAppleSubscriptionAsync(SubscriptionRequest request, Guid userId);
        Task<ResponseViewModel> GetClientSubscriptionDetail(SubscriptionRequest request, Guid userId);
        Task<ResponseViewModel> GetUserSubscriptionPlanStatusAsync(Guid userId);
    }
}
