/*
 * Handles agency-user sign-in, password-reset codes, password resets, setting a password from an
 * invitation, and resending invitation mail. Each action checks its input, hands the model to
 * IAgencyUserService, and replies with the returned ResponseViewModel, using its Code as the HTTP
 * status. Any exception is logged, recorded in ModelState under the key "Exception", and returned
 * as a 400 built by ErrorHandler.GetModelStateErrors. The controller derives from ControllerBase
 * and reads no user claims, so every input comes from the request body.
 */
using System;
using System.Threading.Tasks;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Interface.Services.AgencyUserService;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Authorization;

namespace Quadanix.API.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    public class AgencyUserLoginController : ControllerBase
    {
        /// <summary>
        /// Written to only from the catch blocks, with a "Controller : Action : " prefix so each
        /// entry can be traced to its endpoint.
        /// </summary>
        private readonly ILogger<AgencyUserLoginController> _logger;
        private readonly IAgencyUserService _agencyUserService;

        public AgencyUserLoginController(IBaseClass baseClass, ILogger<AgencyUserLoginController> logger, IAgencyUserService agencyUserService)
        {
            _logger = logger;
            _agencyUserService = agencyUserService;
        }

        [HttpPost("Login")]
        [Produces("application/json")]
        [ProducesResponseType(200, Type = typeof(ResponseViewModel))]
        public async Task<IActionResult> Login([FromBody] AgencyLoginModel request)
        {
            // The default instance is replaced by the service result on success; on an exception
            // the catch returns before it is read.
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // The body goes straight to the service with no null or ModelState check in this
                // action.
                response = await _agencyUserService.Login(request);

            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyUserLoginController : Login : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            // The service's Code becomes the HTTP status and the whole ResponseViewModel becomes
            // the body, so a result with Code 401 is sent as a 401 carrying its Message.
            return StatusCode(response.Code, response);
        }

        [HttpPost("ResendVerificationCode")]
        [Produces("application/json")]
        [ProducesResponseType(400, Type = typeof(ErrorResponse))]
        [ProducesResponseType(200, Type = typeof(ResponseViewModel))]
        public async Task<IActionResult> ResendVerificationCode([FromBody] AgencyResendVerificationCode resendVerificationCodeModel)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // The null test short-circuits, so TryValidateModel is never given a null model.
                // TryValidateModel reruns validation on the bound object and records failures in
                // ModelState for the BadRequest below.
                if (resendVerificationCodeModel != null && TryValidateModel(resendVerificationCodeModel))
                {
                    // Only the ResetPassword code type is handled, and any other
                    // VerificationCodeType value falls to the else branch.
                    if (resendVerificationCodeModel.VerificationCodeType == (int)VerificationCodeType.ResetPassword)
                    {
                        response = await _agencyUserService.AgencySendPasswordResetCode(resendVerificationCodeModel);
                    }
                    else
                    {
                        // This rejection goes out through StatusCode(400, response), so the client
                        // gets a ResponseViewModel body rather than the ModelState error shape
                        // used by the other 400s here.
                        response.Code = 400;
                        response.Message = CommonResources.InvalidVerificationCodeType;
                    }
                }
                else
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyUserLoginController : ResendVerificationCode : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("ResetPassword")]
        [Produces("application/json")]
        [ProducesResponseType(400, Type = typeof(ErrorResponse))]
        [ProducesResponseType(200, Type = typeof(ResponseViewModel))]
        public async Task<IActionResult> ResetPassword([FromBody] AgencyUserResetPasswordModel resetPasswordModel)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // Uses the same null short-circuit and revalidation as ResendVerificationCode, so
                // the service is called only for a non-null model that passes validation.
                if (resetPasswordModel != null && TryValidateModel(resetPasswordModel))
                {
                    response = await _agencyUserService.ResetPassword(resetPasswordModel);
                }
                else
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyUserLoginController : ResetPassword : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        [HttpPost("SetInviteUserPassword")]
        [Produces("application/json")]
        [ProducesResponseType(400)]
        [ProducesResponseType(200)]
        public async Task<IActionResult> SetInviteUserPassword([FromBody] SetInviteUserPasswordRequestModel request)
        {
            // Relies on the ModelState filled during model binding, with no explicit null test or
            // TryValidateModel call. Because the check runs outside the try, its 400 is never
            // logged.
            if (!ModelState.IsValid)
            {
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            try
            {
                var response = await _agencyUserService.SetInviteUserPasswordAsync(request);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyUserLoginController : SetInviteUserPassword : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

            }
        }


        [HttpPost("ResendAgencyUserInvitationMail")]
        [Produces("application/json")]
        [ProducesResponseType(400)]
        [ProducesResponseType(200)]
        public async Task<IActionResult> ResendAgencyUserInvitationMail([FromBody] AgencyInvitationModel request)
        {
            // Uses the same binding-time ModelState check as SetInviteUserPassword, made before
            // any service call.
            if (!ModelState.IsValid)
            {
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            try
            {
                // Whatever Code the service sets is echoed as the status, so success or failure
                // statuses are decided by the service.
                var response = await _agencyUserService.ResendInvitationMail(request);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyUserLoginController : ResendAgencyUserInvitationMail : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

    }
}
