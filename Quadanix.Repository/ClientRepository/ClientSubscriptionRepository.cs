/*
 * Records a client's in-app store purchase and reports subscription state. The Android and Apple
 * entry points share one path and differ only in the device type stored and the job-repository
 * call used. That path finds or creates the plan row for this client and purchase token, calls the
 * store check on it, and returns Detail of that same object. The read methods find a plan by
 * token, or take the newest plan, and pass it through Detail. Detail decides IsExpired from both
 * the status and the expiry date.
 */
using Microsoft.EntityFrameworkCore;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.ClientSubscriptionPlan;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Repository.ClientRepository
{
    /// <summary>
    /// A client's store subscription: a purchase token is recorded as an expired plan, then the
    /// store (Google Play or the App Store, as the nightly re-check asks them) decides whether it
    /// is active. A store that cannot be asked leaves the plan expired.
    /// </summary>
    public class ClientSubscriptionRepository : IClientSubscriptionRepository
    {
        private readonly QuadanixContext _context;
        private readonly IClientSubscriptionJobRepository _storeCheck;

        public ClientSubscriptionRepository(QuadanixContext context, IClientSubscriptionJobRepository storeCheck)
        {
            _context = context;
            _storeCheck = storeCheck;
        }

        public Task<ResponseViewModel> AndroidSubscriptionPlan(SubscriptionRequest request, Guid userId) =>
            Subscribe(request, userId, DeviceType.Android, _storeCheck.ValidateAndUpdateAsync);

        public Task<ResponseViewModel> GetAppleSubscriptionAsync(SubscriptionRequest request, Guid userId) =>
            Subscribe(request, userId, DeviceType.iOS, _storeCheck.GetAppleSubscriptionAsync);

        /// <summary>
        /// A blank token gives 400. The plan is matched on both client and token, so sending the
        /// same token again reuses its row instead of adding a new one.
        /// </summary>
        private async Task<ResponseViewModel> Subscribe(SubscriptionRequest request, Guid userId, DeviceType deviceType, Func<ClientPlanDetail, Task> askStore)
        {
            if (string.IsNullOrWhiteSpace(request.PurchaseToken))
                return new ResponseViewModel { Status = false, Code = 400, Message = CommonResources.InvalidRequest };

            var plan = await _context.ClientPlanDetails.FirstOrDefaultAsync(p => p.ClientId == userId && p.PurchaseToken == request.PurchaseToken);
            if (plan == null)
            {
                // A new row starts expired, with empty store fields and a StartDate of now. It is
                // saved before the store call is made.
                plan = new ClientPlanDetail
                {
                    Id = Guid.NewGuid(),
                    ClientId = userId,
                    PurchaseToken = request.PurchaseToken,
                    LatestOrderId = string.Empty,
                    ProductId = string.Empty,
                    SubscriptionState = string.Empty,
                    AcknowledgementState = string.Empty,
                    PlanCurrencyCode = string.Empty,
                    Status = (byte)SubscriptionStatus.Expired,
                    DeviceType = (byte)deviceType,
                    StartDate = DateTime.UtcNow,
                    CreatedBy = userId,
                    CreatedOn = DateTime.UtcNow
                };
                _context.ClientPlanDetails.Add(plan);
                await _context.SaveChangesAsync();
            }

            // Detail reads the same plan instance afterwards, so any field the store call changes
            // on it shows up in the response.
            await askStore(plan);
            return Detail(plan);
        }

        public async Task<ResponseViewModel> GetClientSubscriptionDetail(SubscriptionRequest request, Guid userId)
        {
            // Unlike Subscribe, this never creates a row or asks the store. An unknown token gives
            // 404.
            var plan = await _context.ClientPlanDetails.FirstOrDefaultAsync(p => p.ClientId == userId && p.PurchaseToken == request.PurchaseToken);
            return plan == null
                ? new ResponseViewModel { Status = false, Code = 404, Message = string.Format(CommonResources.NotFound, "Subscription") }
                : Detail(plan);
        }

        public async Task<ResponseViewModel> GetUserSubscriptionPlanStatusAsync(Guid userId)
        {
            // Only the most recently created plan counts. A client with no plan gets NA with
            // IsExpired true, and no message is set.
            var plan = await _context.ClientPlanDetails.Where(p => p.ClientId == userId).OrderByDescending(p => p.CreatedOn).FirstOrDefaultAsync();
            return plan == null
                ? new ResponseViewModel { Data = new ClientSubscriptionPlanViewModel { ActiveStatus = SubscriptionStatus.NA.ToString(), IsExpired = true } }
                : Detail(plan);
        }

        private static ResponseViewModel Detail(ClientPlanDetail plan)
        {
            // Active means Status Active and an ExpiryDate later than now in UTC. For example, an
            // Active plan whose expiry was yesterday shows ActiveStatus "Active" but IsExpired
            // true.
            bool isActive = plan.Status == (byte)SubscriptionStatus.Active && plan.ExpiryDate > DateTime.UtcNow;
            return new ResponseViewModel
            {
                Data = new ClientSubscriptionPlanViewModel
                {
                    PlanName = plan.ProductId,
                    ActiveStatus = ((SubscriptionStatus)plan.Status).ToString(),
                    IsAutoPay = plan.IsAutoPay,
                    StartDate = plan.StartDate,
                    ExpiryDate = plan.ExpiryDate,
                    IsExpired = !isActive,
                    SubscriptionMessage = plan.SubscriptionState
                },
                Message = string.Format(CommonResources.retrievedsuccessfully, "Subscription")
            };
        }
    }
}
