/*
 * ASP.NET Core API controller for agency users to manage the caregivers tied to their agency. It
 * lists and exports caregivers as grid data, looks them up by id, unique id or email, changes
 * approval and active status, and associates, invites or removes caregivers. It also returns a
 * caregiver's availability and paired clients. Each action checks its body, usually adds the
 * caller's AgencyId and UserId from UserClaims, and delegates to IAgencyViewCaregiverService. The
 * service's ResponseViewModel is returned with its Code as the HTTP status, and any exception is
 * logged and answered with a 400 built from ModelState.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Quadanix.Interface.Services.AgencyViewCaregiverService;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.AgencyViewCaregiver;
using Quadanix.Library.ViewModels.Common;
using Microsoft.Extensions.Logging;

namespace Quadanix.API.Controllers
{
    /// <summary>
    /// Every action is a POST under this versioned route, so a request for the list targets
    /// GetCaregiverList below the controller's route segment. The Authorize attribute rejects
    /// callers without the AgencyUser role before any action body runs.
    /// </summary>
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [Authorize(Roles = "AgencyUser")]
    public class AgencyViewCaregiverController : BaseController
    {
        /// <summary>
        /// Used only inside the catch blocks, so successful calls and the service's own non-200
        /// responses are not logged here.
        /// </summary>
        private readonly ILogger<AgencyViewCaregiverController> _logger;
        /// <summary>
        /// The single collaborator for all caregiver work; this controller holds no state of its
        /// own between requests.
        /// </summary>
        private readonly IAgencyViewCaregiverService _caregiverService;

        /// <summary>
        /// baseClass is passed straight to BaseController, which is where UserClaims is expected to
        /// come from for every action.
        /// </summary>
        public AgencyViewCaregiverController(IBaseClass baseClass, IAgencyViewCaregiverService caregiverService, ILogger<AgencyViewCaregiverController> logger) : base(baseClass)
        {
            _logger = logger;
            _caregiverService = caregiverService;
        }

        /// <summary>
        /// Get list of all caregivers for an agency
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GetCaregiverList")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> GetCaregiverList([FromBody] CommonSettingsModel.DataSourceRequestModel request)
        {
            // The try wraps the null check too, so a failure while building the filter model also
            // ends in the logged 400 path.
            try
            {
                // This initial instance is always replaced by one of the two branches below before
                // being returned.
                ResponseViewModel response = new ResponseViewModel();
                // A missing body does not go through ModelState here; it produces a
                // ResponseViewModel with Code 400, so the client gets the same body shape as a
                // normal result.
                if (request != null)
                {
                    // CustomSearch is copied as is, while the paging, sorting and filtering fields
                    // of the request are converted by GlobalCode.ToKendoDataSourceRequest into the
                    // form the service consumes.
                    CommonSettingsModel.GridRequestFilterModel requestModel = new CommonSettingsModel.GridRequestFilterModel
                    {
                        CustomSearch = request.CustomSearch,
                        KendoDataSourceRequest = GlobalCode.ToKendoDataSourceRequest(request)
                    };
                    // The agency comes from the caller's claims rather than the request body, so
                    // the list is always requested for the signed-in user's own agency.
                    response = await _caregiverService.GetAllCaregiverAsync(requestModel, UserClaims.AgencyId);
                }
                else
                {
                    response = new ResponseViewModel { Message = CommonResources.InvalidRequest, Code = 400 };
                }
                // The service's Code becomes the HTTP status: a result with Code 200 is sent as
                // 200, one with Code 404 as 404, each with the same ResponseViewModel as body.
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, prefixed with controller and action names;
                // the stack trace is not recorded.
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(GetCaregiverList)} : {ex.Message}");
                // The message is stored under the key "Exception" so
                // ErrorHandler.GetModelStateErrors includes it in the 400 body.
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Update status of a caregiver for an agency (Approved or Rejected)
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost("UpdateCaregiverApprovalStatus")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> UpdateCaregiverApprovalStatus([FromBody] UpdateCaregiverApprovalStatusModel requestModel)
        {
            // This guard sits outside the try, so a null body or an Id of Guid.Empty returns 400
            // immediately and is never logged or sent to the service.
            if (requestModel == null || requestModel.Id == Guid.Empty)
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // A reason is required only for rejection: with ApprovalStatus equal to the Reject
                // value and ApprovalReason of "   ", IsNullOrWhiteSpace is true and the request
                // fails; any other status passes with no reason.
                if (requestModel.ApprovalStatus == (int)ApprovalStatus.Reject && string.IsNullOrWhiteSpace(requestModel.ApprovalReason))
                {
                    // The error is keyed by the property name so the client can attach the message
                    // to the ApprovalReason field.
                    ModelState.AddModelError(nameof(requestModel.ApprovalReason), "Approval reason is required when rejecting a caregiver.");
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                // Both the acting user and the agency are taken from claims, so the body cannot
                // choose whose agency or which actor the change is recorded for.
                ResponseViewModel response = await _caregiverService.UpdateCaregiverApprovalStatusAsync(requestModel, UserClaims.UserId, UserClaims.AgencyId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(UpdateCaregiverApprovalStatus)} : {ex.Message}");
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Update status of a caregiver for an agency (Active or Inactive)
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost("UpdateCaregiverAgencyStatus")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 409)]
        public async Task<IActionResult> UpdateCaregiverAgencyStatus([FromBody] UpdateCaregiverAgencyStatusModel requestModel)
        {
            // Same guard as the approval update: null body or empty Id returns 400 before the try
            // and before any service call.
            if (requestModel == null || requestModel.Id == Guid.Empty)
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // Only a switch to Inactive needs StatusReason; setting Active passes with an
                // empty or missing reason.
                if (requestModel.Status == (int)Status.Inactive && string.IsNullOrWhiteSpace(requestModel.StatusReason))
                {
                    ModelState.AddModelError(nameof(requestModel.StatusReason), "Status reason is required when setting caregiver to Inactive.");
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }
                // The documented 409 is not produced here; it can reach the client only as a Code
                // returned by the service and passed through by StatusCode.
                ResponseViewModel response = await _caregiverService.UpdateCaregiverAgencyStatusAsync(requestModel, UserClaims.UserId, UserClaims.AgencyId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(UpdateCaregiverAgencyStatus)} : {ex.Message}");
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Removes the caregiver–agency relation for the given RequestId, scoped to the caller's
        /// agency and recorded with the caller's user id.
        /// </summary>
        [HttpPost("DeleteCaregiverFromAgency")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> DeleteCaregiverFromAgency([FromBody] RequestIdModel requestModel)
        {
            // RequestIdModel carries its id in RequestId, unlike the status models above, which
            // use Id.
            if (requestModel == null || requestModel.RequestId == Guid.Empty)
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // The service's Code decides the HTTP status, including any failure it reports
                // without throwing.
                ResponseViewModel response = await _caregiverService.DeleteCaregiverAgencyAsync(requestModel.RequestId, UserClaims.UserId, UserClaims.AgencyId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(DeleteCaregiverFromAgency)} : {ex.Message}");
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Returns one caregiver's details; the service receives the agency id so the lookup is
        /// made in the caller's agency context.
        /// </summary>
        [HttpPost("GetCaregiverById")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> GetCaregiverById([FromBody] RequestIdModel requestModel)
        {
            if (requestModel == null || requestModel.RequestId == Guid.Empty)
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // No user id is passed because this call only reads data.
                ResponseViewModel response = await _caregiverService.GetCaregiverByIdAsync(requestModel.RequestId, UserClaims.AgencyId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(GetCaregiverById)} : {ex.Message}");
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Returns availability for the caregiver with the given RequestId, again passing the
        /// caller's agency.
        /// </summary>
        [HttpPost("GetCaregiverAvailability")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> GetCaregiverAvailability([FromBody] RequestIdModel requestModel)
        {
            if (requestModel == null || requestModel.RequestId == Guid.Empty)
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                ResponseViewModel response = await _caregiverService.GetCaregiverAvailabilityAsync(requestModel.RequestId, UserClaims.AgencyId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(GetCaregiverAvailability)} : {ex.Message}");
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Find a caregiver by their unique ID
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost("GetCaregiverByUniqueId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> GetCaregiverByUniqueId([FromBody] RequestUniqueIdModel requestModel)
        {
            // A unique id made only of whitespace is treated like a missing one and rejected with
            // 400.
            if (requestModel == null || string.IsNullOrWhiteSpace(requestModel.UniqueId))
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // The id is trimmed first, so " ABC12 " is looked up as "ABC12"; no agency id is
                // passed, so this lookup is not tied to the caller's agency.
                ResponseViewModel response = await _caregiverService.GetCaregiverByUniqueIdAsync(requestModel.UniqueId.Trim());
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(GetCaregiverByUniqueId)} : {ex.Message}");
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Associate a caregiver with an agency by caregiver ID
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost("AssociateCaregiverWithAgency")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 409)]
        public async Task<IActionResult> AssociateCaregiverWithAgency([FromBody] RequestIdModel requestModel)
        {
            // Empty or missing ids are rejected before the service is asked to link the caregiver
            // to the caller's agency.
            if (requestModel == null || requestModel.RequestId == Guid.Empty)
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // A 409 documented for this action can come only from the service's Code, passed
                // through unchanged.
                ResponseViewModel response = await _caregiverService.AssociateCaregiverWithAgencyAsync(requestModel.RequestId, UserClaims.UserId, UserClaims.AgencyId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(AssociateCaregiverWithAgency)} : {ex.Message}");
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Send caregiver an email invitation to join the agency
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost("SendInvitationCode")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> SendCaregiverInvitation([FromBody] RequestEmailModel requestModel)
        {
            // Only presence is checked here; the email format is not validated by this action.
            if (requestModel == null || string.IsNullOrWhiteSpace(requestModel.Email))
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                string email = requestModel.Email.Trim();
                // The invitation is issued on behalf of the caller's agency and user, both read
                // from claims.
                ResponseViewModel response = await _caregiverService.SendCaregiverInvitationAsync(email, UserClaims.UserId, UserClaims.AgencyId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(SendCaregiverInvitation)} : {ex.Message}");
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Search caregivers by email
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost("SearchCaregiverByEmail")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> SearchCaregiverByEmail([FromBody] RequestEmailModel requestModel)
        {
            // Same presence check as the invitation; the email is trimmed before searching.
            if (requestModel == null || string.IsNullOrWhiteSpace(requestModel.Email))
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                string email = requestModel.Email.Trim();
                // Only the email reaches the service, so the search is not limited to the caller's
                // agency by this call.
                ResponseViewModel response = await _caregiverService.SearchCaregiversByEmailAsync(email);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(SearchCaregiverByEmail)} : {ex.Message}");
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Export caregiver list
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("ExportCaregivers")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(FileContentResult), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> ExportCaregiverData([FromBody] CommonSettingsModel.DataSourceRequestModel request)
        {
            // Follows the GetCaregiverList flow, but puts the agency id inside the filter model
            // instead of passing it as a separate argument.
            try
            {
                ResponseViewModel response = new ResponseViewModel();
                if (request != null)
                {
                    // GridRequestFilterWithIdModel adds Id to the grid filter; here Id always
                    // holds the caller's AgencyId from claims.
                    CommonSettingsModel.GridRequestFilterWithIdModel requestModel = new CommonSettingsModel.GridRequestFilterWithIdModel()
                    {
                        CustomSearch = request.CustomSearch,
                        KendoDataSourceRequest = GlobalCode.ToKendoDataSourceRequest(request),
                        Id = UserClaims.AgencyId,
                    };
                    response = await _caregiverService.ExportCaregiverDataAsync(requestModel);
                }
                else
                {
                    // A missing body yields a ResponseViewModel with Code 400, returned through
                    // the same StatusCode call as a successful export.
                    response = new ResponseViewModel { Message = CommonResources.InvalidRequest, Code = 400 };
                }
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(ExportCaregiverData)} : {ex.Message}");
                // Unlike the other handlers, no "Exception" entry is added to ModelState, so the
                // 400 body carries only errors already present in ModelState.
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Get detail of client paired by caregiver
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        [HttpPost("GetPairedClientList")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> GetPairedClientList([FromBody] RequestIdModel requestModel)
        {
            // Returns clients paired with the given caregiver; an empty or missing id is rejected
            // before the try.
            if (requestModel == null || requestModel.RequestId == Guid.Empty)
            {
                ModelState.AddModelError("", CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // Both user id and agency id are passed, so the service receives the same caller
                // context as the update actions.
                ResponseViewModel response = await _caregiverService.GetPairedClientList(requestModel.RequestId, UserClaims.UserId, UserClaims.AgencyId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError($"{nameof(AgencyViewCaregiverController)} : {nameof(GetPairedClientList)} : {ex.Message}");
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
