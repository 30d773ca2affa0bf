/*
 * Exposes HTTP POST endpoints that let callers in the AgencyUser role list, add, update, delete,
 * associate, invite, export and import the clients of their agency. Most actions check the body
 * first, then build a request model and pass it to the injected IAgencyClientService. The agency
 * and user ids in those models are read from UserClaims, not from the body. Each action uses the
 * Code of the service's ResponseViewModel as the HTTP status, so the service decides which code a
 * success or failure gets. Each action catches its own exceptions, logs them with the controller
 * and action name, and returns a 400 built from ModelState.
 */
using Resources = Quadanix.Library.Resources;
using Quadanix.Interface.Services.ClientService;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.AgencyViewCaregiver;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
namespace Quadanix.API.Controllers
{
    /// <summary>
    /// [controller] resolves to AgencyManageClient, so for example the list action is reached at
    /// api/v1.0/AgencyManageClient/GetAgencyClientList, and every action requires an authenticated
    /// caller in the AgencyUser role.
    /// </summary>
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [Authorize(Roles = "AgencyUser")]
    public class AgencyManageClientController : BaseController
    {
        private readonly ILogger<AgencyManageClientController> _logger;
        private readonly IAgencyClientService _agencyClientService;
        /// <summary>
        /// The dependencies are supplied by dependency injection, and baseClass is handed on to
        /// BaseController, which is where the UserClaims used by every action are read from.
        /// </summary>
        public AgencyManageClientController(IBaseClass baseClass, IAgencyClientService agencyClientService, ILogger<AgencyManageClientController> logger)
            : base(baseClass)
        {
            _logger = logger;
            _agencyClientService = agencyClientService;
        }

        /// <summary>
        /// Returns one grid page of the caller's agency clients. The result depends on the paging,
        /// sorting and filter data in the body plus the free-text CustomSearch.
        /// </summary>
        [HttpPost("GetAgencyClientList")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ResponseViewModel), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAgencyClientList([FromBody] CommonSettingsModel.DataSourceRequestModel request)
        {
            try
            {
                // This placeholder is always replaced, either by the service result or by the
                // invalid-request response.
                var finalresponse = new ResponseViewModel();
                // A null body is not sent to the service. It is answered with a ResponseViewModel
                // carrying InvalidRequest and code 400, rather than with ModelState errors.
                if (request != null)
                {
                    // Id comes from the caller's AgencyId claim rather than the request, so the
                    // query is keyed to the caller's own agency. The body's grid settings are
                    // converted by GlobalCode.ToKendoDataSourceRequest.
                    var requestmodel = new CommonSettingsModel.GridRequestFilterWithIdModel
                    {
                        CustomSearch = request.CustomSearch,
                        KendoDataSourceRequest = GlobalCode.ToKendoDataSourceRequest(request),
                        Id = UserClaims.AgencyId
                    };
                    var response = await _agencyClientService.GetAllAgencyClientListAsync(requestmodel);
                    finalresponse = response;
                }
                else
                {
                    finalresponse = new ResponseViewModel
                    {
                        Message = Resources.CommonResources.InvalidRequest,
                        Code = 400
                    };
                }
                // The service's Code becomes the HTTP status. For example, a response with Code
                // 400 is sent as HTTP 400, with the whole ResponseViewModel as the body.
                return StatusCode(finalresponse.Code, finalresponse);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace, prefixed with
                // controller and action so the entry can be traced to this endpoint.
                _logger.LogError("AgencyManageClientController : GetAgencyClientList : " + ex.Message);
                // Adding the message under the "Exception" key makes it part of the 400 body that
                // GetModelStateErrors builds from ModelState.
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("UpdateClientStatus")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ResponseViewModel), StatusCodes.Status200OK)]
        public async Task<IActionResult> UpdateClientStatus([FromBody] UpdateClientAssociatedStatuswithReasonModel requestModel)
        {
            // Both the client id and the client-association id must be non-empty GUIDs. This check
            // sits outside the try, so a rejected request returns 400 without a log entry.
            if (requestModel == null || requestModel.ClientId == Guid.Empty || requestModel.ClientAssociatedId == Guid.Empty)
            {
                ModelState.AddModelError("", Resources.CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // Status and Reason from the body are passed through as given. The acting user and
                // agency ids are taken from the claims.
                var response = await _agencyClientService.UpdateAgencyClientStatusAsync(requestModel, UserClaims.UserId, UserClaims.AgencyId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyManageClientController : UpdateClientStatus : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("DeleteClient")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ResponseViewModel), StatusCodes.Status200OK)]
        public async Task<IActionResult> DeleteClient([FromBody] DeleteClientAssociatedStatuswithReasonModel requestModel)
        {
            // Same id validation as UpdateClientStatus: a null body or an empty GUID for either id
            // is rejected with 400 before the service is called.
            if (requestModel == null || requestModel.ClientId == Guid.Empty || requestModel.ClientAssociatedId == Guid.Empty)
            {
                ModelState.AddModelError("", Resources.CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // A delete is expressed as a status update with Status.Delete and an empty reason.
                // It therefore goes through the same service method as UpdateClientStatus, and the
                // body supplies only the two ids.
                var request = new UpdateClientAssociatedStatuswithReasonModel
                {
                    ClientId = requestModel.ClientId,
                    ClientAssociatedId = requestModel.ClientAssociatedId,
                    Status = (int)Status.Delete,
                    Reason = string.Empty
                };
                var response = await _agencyClientService.UpdateAgencyClientStatusAsync(request, UserClaims.UserId, UserClaims.AgencyId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyManageClientController : DeleteClient : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("AddClient")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ResponseViewModel), StatusCodes.Status200OK)]
        public async Task<IActionResult> AddClient([FromBody] AgencyClientViewModel model)
        {
            // Only a null body is rejected here. Missing or malformed fields such as FirstName or
            // Email are left for the service to handle.
            if (model == null)
            {
                ModelState.AddModelError("", Resources.CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // MiddleName is turned from null into an empty string, and every other field is
                // copied unchanged. AgencyId and CreatedBy are set from the claims, so the body
                // cannot choose them.
                var addClientViewModel = new AddAgencyClientModel
                {
                    MiddleName = model.MiddleName ?? string.Empty,
                    AgencyId = UserClaims.AgencyId,
                    FirstName = model.FirstName,
                    LastName = model.LastName,
                    Email = model.Email,
                    Phone = model.Phone,
                    ProfilePhoto = model.ProfilePhoto,
                    AlternatePhone = model.AlternatePhone,
                    Age = model.Age,
                    Gender = model.Gender,
                    Address = model.Address,
                    City = model.City,
                    StateId = model.StateId,
                    CountryId = model.CountryId,
                    PostalCode = model.PostalCode,
                    GoalList = model.GoalList,
                    PreferredLanguage = model.PreferredLanguage,
                    CreatedBy = UserClaims.UserId,
                    Latitude = model.Latitude,
                    Longitude = model.Longitude
                };
                // The service result, success or failure, is returned with its own Code as the
                // status.
                var response = await _agencyClientService.AddClient(addClientViewModel);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyManageClientController : AddClient : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("GetClientDetailsById")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ResponseViewModel), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetClientDetailsByIdAsync([FromBody] RequestIdModel requestModel)
        {
            // RequestId is the client id. A null body or an empty GUID is answered with 400 before
            // the service is called.
            if (requestModel == null || requestModel.RequestId == Guid.Empty)
            {
                ModelState.AddModelError("", Resources.CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // Only the client id is passed, with no agency id from the claims, so the lookup
                // is keyed by the client id alone.
                var response = await _agencyClientService.GetClientDetailsByIdAsync(requestModel.RequestId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyManageClientController : GetClientDetailsByIdAsync : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("GetClientByUniqueId")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ResponseViewModel), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetClientByUniqueId([FromBody] RequestUniqueIdModel requestModel)
        {
            // Null, empty and whitespace-only unique ids are all rejected with 400.
            if (requestModel == null || string.IsNullOrWhiteSpace(requestModel.UniqueId))
            {
                ModelState.AddModelError("", Resources.CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // The id is trimmed before the lookup, so " ABC12 " is searched as "ABC12".
                var response = await _agencyClientService.GetClientUniqueIdList(requestModel.UniqueId.Trim());
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyManageClientController : GetClientByUniqueId : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }


        /// <summary>
        /// Besides 400 and 200, this action declares a 409 response, which can only come through
        /// the service's Code, since the action itself never sets 409.
        /// </summary>
        [HttpPost("AssociateClientWithAgency")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ResponseViewModel), StatusCodes.Status409Conflict)]
        [ProducesResponseType(typeof(ResponseViewModel), StatusCodes.Status200OK)]
        public async Task<IActionResult> AssociateClientWithAgency([FromBody] RequestIdModel requestModel)
        {
            if (requestModel == null || requestModel.RequestId == Guid.Empty)
            {
                ModelState.AddModelError("", Resources.CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // RequestId is the existing client to link. The creating user and the target
                // agency come from the claims.
                AddClientAssociateWithAgencyModel viewModel = new AddClientAssociateWithAgencyModel
                {
                    ClientId = requestModel.RequestId,
                    Createdby = UserClaims.UserId,
                    AgencyId = UserClaims.AgencyId
                };
                var response = await _agencyClientService.AddClientAssociationWithAgency(viewModel);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyManageClientController : AssociateClientWithAgency : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("SendClientInvitation")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ResponseViewModel), StatusCodes.Status200OK)]
        public async Task<IActionResult> SendClientInvitation([FromBody] RequestEmailModel requestModel)
        {
            // A missing or whitespace-only email is rejected. No format check is done here.
            if (requestModel == null || string.IsNullOrWhiteSpace(requestModel.Email))
            {
                ModelState.AddModelError("", Resources.CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                var email = requestModel.Email.Trim();
                SendClientInvitationModel viewModel = new SendClientInvitationModel
                {
                    Email = email,
                    AgencyId = UserClaims.AgencyId,
                    Createdby = UserClaims.UserId
                };
                var response = await _agencyClientService.SendClientInvitationAsync(viewModel);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyManageClientController : SendClientInvitation : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// The model has no [FromBody], but [ApiController] binds complex parameters from the body
        /// anyway.
        /// </summary>
        [HttpPost("UpdateClientProfile")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ResponseViewModel), StatusCodes.Status200OK)]
        public async Task<IActionResult> UpdateClientProfile(UpdateAgencyClientModel model)
        {
            try
            {
                // The model goes to the service together with the caller's user id. Unlike most
                // actions here, no agency id is passed.
                var response = await _agencyClientService.UpdateClientProfile(model, UserClaims.UserId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyManageClientController : UpdateClientProfile : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Builds the same agency-keyed grid request as GetAgencyClientList and differs only in the
        /// service method it calls. It also returns the service's ResponseViewModel through
        /// StatusCode.
        /// </summary>
        [HttpPost("ExportClientData")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(FileContentResult), StatusCodes.Status200OK)]
        public async Task<IActionResult> ExportAgencyClientData([FromBody] CommonSettingsModel.DataSourceRequestModel request)
        {
            try
            {
                var finalresponse = new ResponseViewModel();
                // As in the list action, a null body produces a 400 ResponseViewModel with
                // InvalidRequest instead of a call to the service.
                if (request != null)
                {
                    var requestmodel = new CommonSettingsModel.GridRequestFilterWithIdModel
                    {
                        CustomSearch = request.CustomSearch,
                        KendoDataSourceRequest = GlobalCode.ToKendoDataSourceRequest(request),
                        Id = UserClaims.AgencyId
                    };
                    var response = await _agencyClientService.ExportAgencyClientDataAsync(requestmodel);
                    finalresponse = response;
                }
                else
                {
                    finalresponse = new ResponseViewModel
                    {
                        Message = Resources.CommonResources.InvalidRequest,
                        Code = 400
                    };
                }
                // The HTTP status again comes from the service's Code.
                return StatusCode(finalresponse.Code, finalresponse);
            }
            catch (Exception ex)
            {
                // This catch adds nothing to ModelState, so the 400 body is built from ModelState
                // as it stands and does not include ex.Message.
                _logger.LogError("AgencyManageClientController : ExportAgencyClientData : " + ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("ImportClients")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(FileContentResult), StatusCodes.Status200OK)]
        public async Task<IActionResult> ImportClientData([FromBody] CommonSettingsModel.CommonImportRequestModel request)
        {
            try
            {
                // The request is forwarded as received, together with the caller's user and agency
                // ids from the claims. Any checks on the imported rows are left to the service.
                var response = await _agencyClientService.ImportClientDataAsync(request, UserClaims.UserId, UserClaims.AgencyId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                // Logged with the action name ImportClientData, not the route name ImportClients,
                // so search the logs by the method name.
                _logger.LogError("AgencyManageClientController : ImportClientData : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
