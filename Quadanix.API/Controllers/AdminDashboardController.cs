/*
 * Serves the admin dashboard through one GET endpoint. The signed-in user's UserClaims.UserId is
 * passed to IAdminDashboardService, and the returned ResponseViewModel is sent back with the
 * status taken from its Code. Exceptions are logged and returned as a 400.
 */
using Quadanix.Interface.Services.AdminDashboardService;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace Quadanix.API.Controllers
{
    /// <summary>
    /// Admin Dashboard Controller
    /// </summary>
    /// <seealso cref="Quadanix.API.Controllers.BaseController" />
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [Authorize(Roles = "AdminUser")]
    public class AdminDashboardController : BaseController
    {
        private readonly ILogger<AdminDashboardController> _logger;
        private readonly IAdminDashboardService _adminDashboardService;

        public AdminDashboardController(IBaseClass baseClass, IAdminDashboardService adminDashboardService, ILogger<AdminDashboardController> logger) : base(baseClass)
        {
            _logger = logger;
            _adminDashboardService = adminDashboardService;
        }

        /// <summary>
        /// Gets the admin dashboard.
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetAdminDashboard")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> GetAdminDashboard()
        {
            try
            {
                ResponseViewModel response = new ResponseViewModel();

                // No request body is read; the user id from the base controller's claims is the
                // only input passed to the service.
                response = await _adminDashboardService.GetAdminDashboardAsync(this.UserClaims.UserId);

                // A service result with Code 404, for example, goes out as HTTP 404 with the
                // ResponseViewModel as the body.
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                // Only the message is logged; it is then added to ModelState under Exception so
                // that it appears in the 400 body from ErrorHandler.GetModelStateErrors.
                _logger.LogError("AdminDashboardController : GetAdminDashboard : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
