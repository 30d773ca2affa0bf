/*
 * Exposes search to callers in the CareGiverUser role: one GET fetches caregiver search criteria
 * and one POST runs a client search using a ClientSearchFilterModel. Both pass UserClaims.UserId
 * from the base controller to IClientSearchService and return the service's ResponseViewModel with
 * its Code as HTTP status. Any exception becomes a logged 400 built from ModelState.
 */
using Quadanix.API.Controllers;
using Quadanix.Interface.Services.SearchService;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Quadanix.API.Controllers
{
    /// <summary>
    /// ClientSearchController
    /// </summary>
    /// <seealso cref="BaseController" />
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [Authorize(Roles = "CareGiverUser")]
    public class ClientSearchController : BaseController
    {
        /// <summary>
        /// Both actions delegate all search work here; the controller adds only the user id and
        /// error handling.
        /// </summary>
        private readonly IClientSearchService _clientSearchService;
        private readonly Microsoft.Extensions.Logging.ILogger<ClientSearchController> _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientSearchController" /> class.
        /// </summary>
        /// <param name="baseClass">IBaseClass</param>
        /// <param name="clientSearchService">IClientSearchService</param>
        /// <param name="logger">logger</param>
        public ClientSearchController(IBaseClass baseClass, IClientSearchService clientSearchService,
            Microsoft.Extensions.Logging.ILogger<ClientSearchController> logger) : base(baseClass)
        {
            _logger = logger;
            _clientSearchService = clientSearchService;
        }

        /// <summary>
        /// Takes no input beyond the caller's identity, so the criteria returned depend only on
        /// UserClaims.UserId and the service.
        /// </summary>
        [HttpGet("GetCaregiverSearchCriteria")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> GetCaregiverSearchCriteriaAsync()
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                response = await _clientSearchService.GetCaregiverSearchCriteriaAsync(UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientSearchController : GetCaregiverSearchCriteriaAsync : " + ex.Message);
                // The exception message goes into ModelState so the 400 body has the same shape as
                // validation errors elsewhere.
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Search Client
        /// </summary>
        /// <param name="request">ClientSearchFilterModel</param>
        /// <returns></returns>
        [HttpPost("SearchClient")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> SearchClient([FromBody] ClientSearchFilterModel request)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                // The filter is neither null-checked nor validated here; it reaches the service as
                // bound, together with the user id, so any checks on its fields happen during
                // binding or in the service.
                response = await _clientSearchService.SearchClientsAsync(request, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientSearchController : SearchClient : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
