/*
 * Exposes versioned POST endpoints that read, mark as read and delete notifications. Each action
 * passes its input to the injected notification service and returns the service's response body
 * with the HTTP status taken from that response's Code. Any exception is caught per action, logged
 * by message only, recorded in ModelState and returned as a 400 error body. The delete-all action
 * takes no body and works from the caller's claims instead.
 */
using Quadanix.Interface.Services.NotificationService;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.API.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    public class NotificationController : BaseController
    {
        private readonly ILogger<NotificationController> _logger;
        private readonly INotificationService _notificationService;
        /// <summary>
        /// The base class is handed to BaseController, which supplies UserClaims used by
        /// DeleteAllNotification.
        /// </summary>
        public NotificationController(Library.Helpers.IBaseClass baseClass, ILogger<NotificationController> logger, INotificationService notificationService) : base(baseClass)
        {

            _logger = logger;
            _notificationService = notificationService;
        }

        /// <summary>
        /// With the class route, this resolves to a path such as
        /// api/v1.0/Notification/GetNotificationList.
        /// </summary>
        [HttpPost("GetNotificationList")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 404)]
        public async Task<IActionResult> GetNotificationList([FromBody] NotificationListRequest request)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                response = await _notificationService.GetNotificationList(request);
                // The service picks the status: a response whose Code is 404 goes out as 404 with
                // the same body, not as 200.
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, so the stack trace is not kept here.
                _logger.LogError("NotificationController : GetNotificationList : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                // Whatever the exception type, the caller receives 400 with the ModelState errors,
                // including the one added under the "Exception" key.
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("MarkAsRead")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 404)]
        public async Task<IActionResult> MarkAsRead([FromBody] BulkRequestIdsModel request)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                response = await _notificationService.MarkAsRead(request);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("NotificationController : MarkAsRead : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("DeleteNotification")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 404)]
        public async Task<IActionResult> DeleteNotification([FromBody] BulkRequestIdsModel request)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                response = await _notificationService.DeleteNotification(request);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("NotificationController : DeleteNotification : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("DeleteAllNotification")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 404)]
        public async Task<IActionResult> DeleteAllNotification()
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // No request body is read; the target user is the caller's UserId from the claims
                // held by BaseController.
                response = await _notificationService.DeleteAllNotification(UserClaims.UserId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("NotificationController : DeleteAllNotification : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

    }
}
