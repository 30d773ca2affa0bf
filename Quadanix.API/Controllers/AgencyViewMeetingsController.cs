/*
 * Serves three POST endpoints, open only to the AgencyUser role, through which an agency lists,
 * fetches and exports meetings. Each action checks its body and passes the work to the injected
 * meetings service, together with the AgencyId that the base class read from the caller's claims.
 * The service's Code becomes the HTTP status, and its whole response becomes the body. The list
 * and export actions build the same filter model from the posted grid and date request. Any
 * exception is logged, added to ModelState under "Exception" and returned as a 400 error payload.
 */
using Quadanix.Interface.Services.AgencyServices;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Quadanix.API.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [Authorize(Roles = "AgencyUser")]
    public class AgencyViewMeetingsController : BaseController
    {
        /// <summary>
        /// Used only in the catch blocks, where it logs the exception message prefixed with the
        /// controller and action name.
        /// </summary>
        private readonly ILogger<AgencyViewMeetingsController> _logger;
        private readonly IAgencyViewMeetingsService _meetingsService;

        /// <summary>
        /// The base constructor loads the current request's claims, so UserClaims.AgencyId is
        /// already filled when an action runs.
        /// </summary>
        public AgencyViewMeetingsController(IBaseClass baseClass,
            IAgencyViewMeetingsService meetingsService,
            ILogger<AgencyViewMeetingsController> logger) : base(baseClass)
        {
            _logger = logger;
            _meetingsService = meetingsService;
        }

        /// <summary>
        /// Agency viewing meetings
        /// </summary>
        /// <param name="request">Search criteria</param>
        /// <returns>List of contents with details and pagination</returns>
        [HttpPost("GetAllMeetingsList")]
        [Produces("application/json")]
        public async Task<IActionResult> GetAllMeetingsList([FromBody] DataSourceRequestWithDateModel request)
        {
            try
            {
                // A null body returns 400 from the current ModelState errors without calling the
                // service.
                if (request == null)
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                // Copies the free-text search and date range, and converts the posted grid paging,
                // sorting and filtering into a Kendo data source request.
                GridRequestFilterWithDatesModel model = new()
                {
                    CustomSearch = request.CustomSearch,
                    KendoDataSourceRequest = request.ToKendoDataSourceRequest(),
                    StartDate = request.StartDate,
                    EndDate = request.EndDate,
                };
                // AgencyId is only set when the role claim is AgencyUser, which the class-level
                // Authorize attribute requires.
                ResponseViewModel model1 = await _meetingsService.GetAllMeetingsListAsync(model, UserClaims.AgencyId);
                // The service chooses the status: a model with Code 404 reaches the client as a
                // 404 carrying that same model.
                return StatusCode(model1.Code, model1);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyViewMeetingsController : GetAllMeetingsList : " + ex.Message);
                // Adding the message to ModelState lets ErrorHandler return it in the same payload
                // shape used for validation errors.
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("GetMeetingById")]
        [Produces("application/json")]
        public async Task<IActionResult> GetMeetingById([FromBody] RequestIdModel request)
        {
            try
            {
                // An empty Guid is rejected in the same way as a missing body.
                if (request == null || request.RequestId == Guid.Empty)
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                ResponseViewModel model = await _meetingsService.GetMeetingByIdAsync(request.RequestId, UserClaims.AgencyId);
                return StatusCode(model.Code, model);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyViewMeetingsController : GetMeetingById : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Agency exporting meetings
        /// </summary>
        /// <param name="request">Search filter and pagination</param>
        /// <returns>Export result</returns>
        [HttpPost("ExportMeetings")]
        [Produces("application/json")]
        [ProducesResponseType(200, Type = typeof(FileContentResult))]
        [ProducesResponseType(400, Type = typeof(ErrorResponse))]
        public async Task<IActionResult> ExportMeetingData([FromBody] DataSourceRequestWithDateModel request)
        {
            try
            {
                ResponseViewModel model = new ResponseViewModel();
                if (request == null)
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                GridRequestFilterWithDatesModel model1 = new()
                {
                    CustomSearch = request.CustomSearch,
                    KendoDataSourceRequest = request.ToKendoDataSourceRequest(),
                    StartDate = request.StartDate,
                    EndDate = request.EndDate,
                };
                // Uses the same filter as the list action, and the result is returned as a
                // response model with the service's Code.
                model = await _meetingsService.ExportMeetingDataAsync(model1, UserClaims.AgencyId);

                return StatusCode(model.Code, model);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyViewMeetingsController : ExportMeetingData : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
