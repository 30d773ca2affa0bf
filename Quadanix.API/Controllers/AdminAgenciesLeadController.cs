/*
 * Exposes admin-only HTTP endpoints that list, read, create, update the status of, delete and
 * export agency leads. Each action checks the request body and then hands the work to one method
 * of the injected IAdminAgenciesLeadService. The list and export requests are first turned into a
 * GridRequestFilterModel, which holds the custom search text and a Kendo data-source request. The
 * create, update and delete actions also pass UserClaims.UserId from the base controller. The
 * service's ResponseViewModel.Code becomes the HTTP status, and a thrown exception is logged and
 * answered with a 400 built from ModelState.
 */
using Quadanix.Interface.Services.AdminAgenciesLeadService;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Agency;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace Quadanix.API.Controllers
{
    /// <summary>
    /// Admin Agencies Lead Controller
    /// </summary>
    /// <seealso cref="BaseController" />
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [Authorize(Roles = "AdminUser")]
    public class AdminAgenciesLeadController : BaseController
    {
        /// <summary>
        /// Receives the errors caught in each action, prefixed with the controller and action name;
        /// only the exception message is written, not the stack trace.
        /// </summary>
        private readonly ILogger<AdminAgenciesLeadController> _logger;
        /// <summary>
        /// Holds the lead logic; each action calls one of its methods and returns that result with
        /// its own Code as the status.
        /// </summary>
        private readonly IAdminAgenciesLeadService _agenciesLeadService;

        /// <summary>
        /// baseClass is handed to BaseController, and the other two dependencies are kept in
        /// read-only fields for the actions below.
        /// </summary>
        public AdminAgenciesLeadController(IBaseClass baseClass, IAdminAgenciesLeadService agenciesLeadService, ILogger<AdminAgenciesLeadController> logger) : base(baseClass)
        {
            _logger = logger;
            _agenciesLeadService = agenciesLeadService;
        }

        /// <summary>
        /// Gets the agencies lead list.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        [HttpPost("GetAllAgenciesLeadList")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> GetAllAgenciesLeadList([FromBody] DataSourceRequestModel request)
        {
            // The request conversion is inside the try as well, so an exception thrown by
            // GlobalCode.ToKendoDataSourceRequest also ends as a 400 that carries its message.
            try
            {
                ResponseViewModel response = new ResponseViewModel();
                // For a null body the service is not called; a ResponseViewModel with Code 400 and
                // the InvalidRequest message is built instead, so both branches reach the same
                // StatusCode return.
                if (request != null)
                {
                    // Pairs the free-text CustomSearch with the Kendo data-source request
                    // converted from the same body; the service receives both in one model.
                    GridRequestFilterModel GridRequestFilterModel = new GridRequestFilterModel
                    {
                        CustomSearch = request.CustomSearch,
                        KendoDataSourceRequest = GlobalCode.ToKendoDataSourceRequest(request),
                    };
                    response = await _agenciesLeadService.GetAllAgenciesLeadListAsync(GridRequestFilterModel);
                }
                else
                {
                    response = new ResponseViewModel { Message = CommonResources.InvalidRequest, Code = 400 };
                }
                // The status is read from the response itself, so a service result with Code 404
                // reaches the client as HTTP 404 with the ResponseViewModel as body.
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                // The same message is added to ModelState under the key Exception, so
                // ErrorHandler.GetModelStateErrors includes it in the 400 body.
                _logger.LogError("AdminAgenciesLeadController : GetAllAgenciesLeadList : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Gets the agency lead by identifier.
        /// </summary>
        /// <param name="requestModel">The request model.</param>
        /// <returns></returns>
        [HttpPost("GetAgencyLeadById")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        public async Task<IActionResult> GetAgencyLeadById([FromBody] RequestIdModel requestModel)
        {
            // This check runs before the try. A null body or a RequestId equal to Guid.Empty
            // returns 400 with InadequateRequestMessage under an empty key, and the service is
            // never called.
            if (requestModel == null || requestModel.RequestId == Guid.Empty)
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // Only RequestId is passed on; the service's Code decides the HTTP status, as in
                // the list action.
                var response = await _agenciesLeadService.GetAgencyLeadByIdAsync(requestModel.RequestId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AdminAgenciesLeadController : GetAgencyLeadById : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Updates the agency lead status.
        /// </summary>
        /// <param name="requestModel">The request model.</param>
        /// <returns></returns>
        [HttpPost("UpdateAgencyLeadStatus")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> UpdateAgencyLeadStatus([FromBody] UpdateAgencyLeadStatusModel requestModel)
        {
            // This model is keyed by Id rather than RequestId; the rest of the update payload goes
            // to the service without being checked here.
            if (requestModel == null || requestModel.Id == Guid.Empty)
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // UserClaims.UserId from BaseController is passed as a second argument next to the
                // model.
                var response = await _agenciesLeadService.UpdateAgencyLeadStatusAsync(requestModel, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AdminAgenciesLeadController : UpdateAgencyLeadStatus : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Creates the agency lead.
        /// </summary>
        /// <param name="requestModel">The request model.</param>
        /// <returns></returns>
        [HttpPost("CreateAgencyLead")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> CreateAgencyLead([FromBody] CreateAgencyLeadModel requestModel)
        {
            // Only a null body is rejected at this point; no field of CreateAgencyLeadModel is
            // checked before the service call.
            if (requestModel == null)
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // As with the update action, the model and UserClaims.UserId both go to the
                // service, and the response is returned with the status taken from its Code.
                var response = await _agenciesLeadService.CreateAgencyLeadAsync(requestModel, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AdminAgenciesLeadController : CreateAgencyLead : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Agency Lead data Delete.
        /// </summary>
        /// <param name="requestModel">The request model.</param>
        /// <returns></returns>
        [HttpPost("DeleteAgencyLead")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> DeleteAgencyLead([FromBody] RequestIdModel requestModel)
        {
            // This uses the same null and Guid.Empty guard as GetAgencyLeadById, placed before the
            // try so that an empty id never reaches the service.
            if (requestModel == null || requestModel.RequestId == Guid.Empty)
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // Both the lead id and UserClaims.UserId are passed; how the lead is removed is
                // left entirely to the service.
                var response = await _agenciesLeadService.DeleteAgencyLeadAsync(requestModel.RequestId, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AdminAgenciesLeadController : DeleteAgencyLead : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Exports the agency lead data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        [HttpPost("ExportAgencyLead")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(FileContentResult), 200)]
        public async Task<IActionResult> ExportAgencyLeadData([FromBody] DataSourceRequestModel request)
        {
            // The export shares the list action's request handling: a null body gives a Code 400
            // response, and otherwise the filter model is built the same way.
            try
            {
                ResponseViewModel response = new ResponseViewModel();
                if (request != null)
                {
                    GridRequestFilterModel GridRequestFilterModel = new GridRequestFilterModel
                    {
                        CustomSearch = request.CustomSearch,
                        KendoDataSourceRequest = GlobalCode.ToKendoDataSourceRequest(request),
                    };
                    // The export result comes back as a ResponseViewModel and is returned through
                    // StatusCode like every other action here, not through a file result.
                    response = await _agenciesLeadService.ExportAgencyLeadDataAsync(GridRequestFilterModel);
                }
                else
                {
                    response = new ResponseViewModel { Message = CommonResources.InvalidRequest, Code = 400 };
                }
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                // Unlike the other catch blocks, this one does not add the exception message to
                // ModelState, so the 400 body holds only the model-state errors already present.
                _logger.LogError("AdminAgenciesLeadController : ExportAgencyLeadData : " + ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
