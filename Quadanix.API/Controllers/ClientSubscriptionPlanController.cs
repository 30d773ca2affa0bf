/*
 * Handles subscription requests and plan status for callers in the ClientUser role. SubcribeToUser
 * routes by request.DeviceType to the Android or Apple method of IClientSubscription and answers
 * 400 with CommonResources.InvalidRequest for any other device value. The other two actions fetch
 * subscription details from a request and the caller's plan status, both keyed by
 * UserClaims.UserId. Every action returns the service's ResponseViewModel with its Code as HTTP
 * status, and any exception becomes a logged 400 built from ModelState.
 */
using Quadanix.API.Controllers;
using Quadanix.Interface.Services.ClientService;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.ClientSubscriptionPlan;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Quadanix.API.Controllers
{
    /// <summary>
    /// ClientSubscriptionPlanController
    /// </summary>
    /// <seealso cref="Quadanix.API.Controllers.BaseController" />
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [Authorize(Roles = "ClientUser")]
    public class ClientSubscriptionPlanController : BaseController
    {
        /// <summary>
        /// Typed with ClientController, so entries from this class are logged under that category
        /// name; search logs for ClientController to find them.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger<ClientController> _logger;
        private readonly IClientSubscription _clientSubscriptionService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientSubscriptionPlanController" /> class.
        /// </summary>
        /// <param name="baseClass">IBaseClass Obj</param>
        /// <param name="clientSubscriptionService">IClientSubscription Obj</param>
        /// <param name="logger">logger</param>
        public ClientSubscriptionPlanController(IBaseClass baseClass, IClientSubscription clientSubscriptionService,
            Microsoft.Extensions.Logging.ILogger<ClientController> logger) : base(baseClass)
        {
            _logger = logger;
            _clientSubscriptionService = clientSubscriptionService;
        }

        /// <summary>
        /// Caregiver purchasing subscription plan and subscribing to a user
        /// </summary>
        /// <param name="request">SubscriptionRequest</param>
        /// <returns></returns>
        [HttpPost("SubscribeToUser")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> SubcribeToUser(SubscriptionRequest request)
        {
            // SubscriptionRequest has no [FromBody], but as a complex type on an [ApiController]
            // it is bound from the request body by inference.
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                // request is read without a null check, so an absent body throws inside the try
                // and returns a 400 with the exception message; otherwise the int DeviceType picks
                // the store-specific service method.
                if (request.DeviceType == (int)DeviceType.Android)
                {
                    response = await _clientSubscriptionService.AndroidSubscriptionPlan(request, UserClaims.UserId);
                }
                else if (request.DeviceType == (int)DeviceType.iOS)
                {
                    response = await _clientSubscriptionService.GetAppleSubscriptionAsync(request, UserClaims.UserId);
                }
                else
                {
                    // Device values other than the Android and iOS enum values fall through to a
                    // 400 with Status false, returned through the same StatusCode call as the
                    // service results.
                    response.Code = 400;
                    response.Message = Library.Resources.CommonResources.InvalidRequest;
                    response.Status = false;
                }

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                // Same log prefix pattern as the other controllers, naming this class and action
                // even though the logger category is ClientController.
                _logger.LogError("ClientSubscriptionPlanController : SubcribeToUser : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Get user details based on purchase token
        /// </summary>
        /// <param name="request">SubscriptionRequest</param>
        /// <returns></returns>
        [HttpPost("GetUserDetialsFromPurchasetoken")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> GetUserDetialsFromPurchasetoken(SubscriptionRequest request)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                // The whole request is passed along with the user id; which of its fields identify
                // the details is left to the service.
                response = await _clientSubscriptionService.GetClientSubscriptionDetail(request, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientSubscriptionPlanController : GetUserDetialsFromPurchasetoken : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Get user subscription plan status
        /// </summary>
        /// <returns></returns>
        [HttpPost("GetUserSubscriptionPlanStatus")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> GetUserSubscriptionPlanStatus()
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                // Takes no body despite being a POST; the plan status is found from
                // UserClaims.UserId alone.
                response = await _clientSubscriptionService.GetUserSubscriptionPlanStatusAsync(UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientSubscriptionPlanController : GetUserSubscriptionPlanStatus : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
