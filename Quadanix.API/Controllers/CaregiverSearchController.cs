/*
 * Lets callers in the ClientUser role read their client search criteria and search caregivers.
 * Both calls are tied to the caller by passing UserClaims.UserId to the search service. Each
 * action forwards to one service method and replies with the status code the service returns in
 * Code. Any exception is logged and turned into a 400 built from ModelState.
 */
using Quadanix.Library.Helpers;
using Quadanix.Interface.Services.SearchService;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;


namespace Quadanix.API.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [Authorize(Roles = "ClientUser")]
    public class CaregiverSearchController : BaseController
    {
        private readonly ICaregiverSearchService _caregiverSearchService;
        private readonly ILogger<CaregiverSearchController> _logger;
        public CaregiverSearchController(IBaseClass baseClass, ICaregiverSearchService caregiverSearchService, ILogger<CaregiverSearchController> logger) : base(baseClass)
        {
            _logger = logger;
            _caregiverSearchService = caregiverSearchService;
        }

        /// <summary>
        /// Get Client Search Criteria
        /// </summary>      
        [HttpGet("GetClientSearchCriteriaAsync")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> GetClientSearchCriteriaAsync()
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // The user id comes from the caller's claims, not from request input, and it is
                // the only argument this lookup receives.
                response = await _caregiverSearchService.GetClientSearchCriteriaAsync(UserClaims.UserId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("CaregiverSearchController : GetClientSearchCriteriaAsync : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Search Caregivers
        /// </summary>
        /// <param name="request">CaregiverSearchFilterModel</param>
        [HttpPost("SearchCaregiver")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> SearchCaregiver([FromBody] CaregiverSearchFilterModel request)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // The filter goes to the service without the null check or TryValidateModel used
                // in the login controller, together with the caller's id from the claims.
                response = await _caregiverSearchService.SearchCaregiversAsync(request, UserClaims.UserId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                // As in the other actions, only the message is logged. The same text is then
                // returned to the caller under the Exception key.
                _logger.LogError("CaregiverSearchController : SearchCaregiver : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
