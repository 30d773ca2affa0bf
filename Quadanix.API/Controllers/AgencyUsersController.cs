/*
 * Provides agency-user management: listing, reading, adding, updating, deleting and changing
 * status, plus the caller's own profile and password change. Access is limited to the "AgencyUser"
 * role. The caller's UserId and AgencyId are read from UserClaims rather than the body, so fields
 * such as CreatedBy, UpdatedBy and AgencyId are not taken from the client. Each action checks its
 * input, builds or forwards a model to IAgencyUserService, and replies with the service's
 * ResponseViewModel using its Code as the HTTP status. Exceptions are logged, added to ModelState
 * under "Exception", and returned as a 400 from ErrorHandler.GetModelStateErrors.
 */
using System;
using System.Threading.Tasks;
using Quadanix.Interface.Services.AgencyUserService;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace Quadanix.API.Controllers
{
    /// <summary>
    /// The role requirement applies to every action in the class, including GetProfileById, which
    /// takes no body.
    /// </summary>
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [Authorize(Roles = "AgencyUser")]
    public class AgencyUsersController : BaseController
    {
        private readonly ILogger<AgencyUsersController> _logger;
        private readonly IAgencyUserService _agencyUserService;

        /// <summary>
        /// baseClass is passed to BaseController, and the logger and service are kept for the
        /// actions.
        /// </summary>
        public AgencyUsersController(IBaseClass baseClass, IAgencyUserService agencyUserService, ILogger<AgencyUsersController> logger) : base(baseClass)
        {
            _logger = logger;
            _agencyUserService = agencyUserService;
        }

        [HttpPost("GetAgencyUserList")]
        [Produces("application/json")]
        [ProducesResponseType(400, Type = typeof(ErrorResponse))]
        [ProducesResponseType(200, Type = typeof(ResponseViewModel))]
        public async Task<IActionResult> GetAgencyUserList([FromBody] CommonSettingsModel.DataSourceRequestModel request)
        {
            try
            {
                // Declared inside the try, so the catch never reads a partial result and builds
                // its own error body instead.
                ResponseViewModel response = new ResponseViewModel();
                // A missing body produces a ResponseViewModel with Code 400 and InvalidRequest,
                // sent through StatusCode like a service result rather than as ModelState errors.
                if (request != null)
                {
                    // Pairs the free-text CustomSearch with the paging and sorting request
                    // converted by GlobalCode.ToKendoDataSourceRequest. Id is set to the caller's
                    // AgencyId, so the service receives the agency from the claims, not from the
                    // request.
                    CommonSettingsModel.GridRequestFilterWithIdModel griDRequestFilter = new CommonSettingsModel.GridRequestFilterWithIdModel()
                    {
                        CustomSearch = request.CustomSearch,
                        KendoDataSourceRequest = GlobalCode.ToKendoDataSourceRequest(request),
                        Id = UserClaims.AgencyId
                    };
                    response = await _agencyUserService.GetAllAgencyUserAsync(griDRequestFilter);
                }
                else
                {
                    response = new ResponseViewModel()
                    {
                        Message = Library.Resources.CommonResources.InvalidRequest,
                        Code = 400
                    };
                }
                // Both branches end here: a service result with Code 200 becomes HTTP 200, and the
                // null-body branch becomes HTTP 400.
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyUsersController : GetAgencyUserList : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }


        [HttpPost("GetAgencyUserById")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        public async Task<IActionResult> GetAgencyUserById([FromBody] RequestIdModel requestModel)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                var response = await _agencyUserService.GetAgencyUserByIdAsync(requestModel.RequestId);
                return StatusCode(response.Code, response);
            }

            catch (Exception ex)
            {
                _logger.LogError("AgencyUsersController : GetAgencyUserById : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("AddAgencyUser")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        public async Task<IActionResult> AddAgencyUser([FromBody] AddAgencyUserViewModel requestModel)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // Copies only the name, contact and RoleId fields from the view model. CreatedBy
                // and AgencyId come from the caller's claims, so the service receives the caller's
                // agency and the caller as creator whatever the body contains.
                AddAgencyUserModel addUser = new AddAgencyUserModel()
                {
                    FirstName = requestModel.FirstName,
                    LastName = requestModel.LastName,
                    Email = requestModel.Email,
                    Phone = requestModel.Phone,
                    RoleId = requestModel.RoleId,
                    CreatedBy = UserClaims.UserId,
                    AgencyId = UserClaims.AgencyId
                };
                var response = await _agencyUserService.AddAgencyUserAsync(addUser);
                return StatusCode(response.Code, response);
            }

            catch (Exception ex)
            {
                _logger.LogError("AgencyUsersController : AddAgencyUser : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("UpdateAgencyUser")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        public async Task<IActionResult> UpdateAgencyUser([FromBody] UpdateAgencyUserViewModel requestModel)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {
                // Id selects the user to change and comes from the body, while UpdatedBy is the
                // caller's UserId. No AgencyId is set on this model.
                var response = await _agencyUserService.UpdateAgencyUserAsync(new UpdateAgencyUserModel()
                {
                    Id = requestModel.Id,
                    FirstName = requestModel.FirstName,
                    LastName = requestModel.LastName,
                    Email = requestModel.Email,
                    Phone = requestModel.Phone,
                    RoleId = requestModel.RoleId,
                    UpdatedBy = UserClaims.UserId
                });
                return StatusCode(response.Code, response);
            }

            catch (Exception ex)
            {
                _logger.LogError("AgencyUsersController : UpdateAgencyUser : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }


        [HttpPost("DeleteAgencyUser")]
        [Produces("application/json")]
        [ProducesResponseType(400, Type = typeof(ErrorResponse))]
        [ProducesResponseType(200, Type = typeof(ResponseViewModel))]
        public async Task<IActionResult> DeleteAgencyUser([FromBody] RequestIdModel requestModel)
        {
            // Checked by hand instead of through ModelState: a null body or a RequestId equal to
            // Guid.Empty is rejected before the service is called.
            if (requestModel == null || (requestModel.RequestId == Guid.Empty))
            {
                // The empty key attaches InadequateRequestMessage to the model as a whole rather
                // than to one property.
                ModelState.AddModelError("", Library.Resources.CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {

                // The caller's UserId is passed alongside the target id, so the service is given
                // the acting user as well as the user to delete.
                var response = await _agencyUserService.DeleteAgencyUserAsync(requestModel.RequestId, UserClaims.UserId);
                return StatusCode(response.Code, response);

            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyUsersController : DeleteAgencyUser : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("UpdateAgencyUserStatus")]
        [Produces("application/json")]
        [ProducesResponseType(400, Type = typeof(ErrorResponse))]
        [ProducesResponseType(200, Type = typeof(ResponseViewModel))]
        public async Task<IActionResult> UpdateAgencyUserStatus([FromBody] UpdateAgencyUserStausModel requestModel)
        {
            // Uses the same guard as DeleteAgencyUser, applied to the model's Id.
            if (requestModel == null || (requestModel.Id == Guid.Empty))
            {
                ModelState.AddModelError("", Library.Resources.CommonResources.InadequateRequestMessage);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            try
            {

                // The whole status model goes to the service, with the caller's UserId as a
                // separate argument.
                var response = await _agencyUserService.UpdateAgencyUserStatusAsync(requestModel, UserClaims.UserId);
                return StatusCode(response.Code, response);

            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyUsersController : UpdateAgencyUserStatus : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// A GET with no parameters: the profile looked up is the caller's own, because the id
        /// comes only from UserClaims.
        /// </summary>
        [HttpGet("GetProfileById")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        public async Task<IActionResult> GetProfileById()
        {
            try
            {
                var response = await _agencyUserService.GetProfileByIdAsync(UserClaims.UserId);
                return StatusCode(response.Code, response);
            }

            catch (Exception ex)
            {
                _logger.LogError("AgencyUsersController : GetProfileById : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("ChangePassword")]
        [Produces("application/json")]
        [ProducesResponseType(400, Type = typeof(ErrorResponse))]
        [ProducesResponseType(200, Type = typeof(ResponseViewModel))]
        public async Task<IActionResult> ChangePassword([FromBody] UserChangePassRequestModel requestModel)
        {

            // Replaced by the service result on success; neither the early return nor the catch
            // reads this default.
            ResponseViewModel response = new ResponseViewModel();
            if (!ModelState.IsValid)
            {
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            try
            {

                // The user whose password is changed is the caller from UserClaims. The body is
                // passed as requestModel but does not choose which user is changed.
                response = await _agencyUserService.ChangeUserPassword(UserClaims.UserId, requestModel);
                return StatusCode(response.Code, response);

            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyUsersController : ChangePassword : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
