/*
 * Versioned ASP.NET Core API controller that exposes POST endpoints for admin login, sending a
 * password-reset code, resetting a password, setting an invited admin's password and resending an
 * invitation link. Each action passes its request body to IAdminUserService, which does the work
 * and returns a ResponseViewModel; the controller turns that model's Code into the HTTP status and
 * sends the model as the body. Validation failures and any exception thrown by the service become
 * a 400 built by ErrorHandler.GetModelStateErrors from ModelState. Actions share only the injected
 * logger and service.
 */
using Quadanix.Library.Helpers;
using Quadanix.Interface.Services.AdminUserService;
using Quadanix.Library.ViewModels.AdminUser;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.AgencyUser;

namespace Quadanix.API.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    public class AdminUserLoginController : ControllerBase
    {
        private readonly ILogger<AdminUserLoginController> _logger;
        private readonly IAdminUserService _adminUserService;

        public AdminUserLoginController(
            IBaseClass baseClass,
            ILogger<AdminUserLoginController> logger,
            IAdminUserService adminUserService)
        {
            _logger = logger;
            _adminUserService = adminUserService;
        }

        /// <summary>
        /// Token Generated API For Login
        /// </summary>
        [HttpPost("Login")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> Login([FromBody] LoginRequest request)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // This action does not check the request for null or call TryValidateModel; the
                // body goes to the service as bound.
                response = await _adminUserService.Login(request);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, prefixed with controller and action names;
                // the stack trace is not passed to the logger.
                _logger.LogError("AdminUserLoginController : Login : " + ex.Message);
                // Adding the message under the "Exception" key means the client receives the
                // exception text inside the 400 error payload.
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            // The service's Code is used as the HTTP status, so a response with Code 401 reaches
            // the client as HTTP 401 with the same model as its body.
            return StatusCode(response.Code, response);
        }

        #region ResendVerificationCode

        /// <summary>
        /// Function to resend verification code by email.
        /// </summary>
        [HttpPost("ResendVerificationCode")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> ResendVerificationCode([FromBody] ResendVerificationCode resendVerificationCodeModel)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // TryValidateModel re-runs data-annotation validation and records any failures in
                // ModelState, which the BadRequest below then reports; the null check comes first
                // because validating a null body would not be meaningful.
                if (resendVerificationCodeModel != null && TryValidateModel(resendVerificationCodeModel))
                {
                    // Only the ResetPassword code type is handled; any other integer value gets a
                    // 400 built here without calling the service.
                    if (resendVerificationCodeModel.VerificationCodeType == (int)VerificationCodeType.ResetPassword)
                    {
                        response = await _adminUserService.AdminSendPasswordResetCode(resendVerificationCodeModel);
                    }
                    else
                    {
                        response.Code = 400;
                        // The message comes from the CommonResources resource, so its text can
                        // vary by culture.
                        response.Message = CommonResources.InvalidVerificationCodeType;
                    }
                }
                else
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                // Both the service result and the locally built 400 leave through this line, using
                // response.Code as the status.
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AdminUserLoginController : ResendVerificationCode : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        #endregion ResendVerificationCode

        #region Reset password

        /// <summary>
        /// Function to reset new password.
        /// </summary>
        [HttpPost("ResetPassword")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> ResetPassword([FromBody] AdminUserResetPasswordModel resetPasswordModel)
        {
            ResponseViewModel response = new();
            try
            {
                // Same guard as in ResendVerificationCode: a null body or failed validation
                // returns 400 with the ModelState errors and the service is not called.
                if (resetPasswordModel != null && TryValidateModel(resetPasswordModel))
                {
                    response = await _adminUserService.ResetPassword(resetPasswordModel);
                }
                else
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AdminUserLoginController : ResetPassword : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        #endregion Reset password

        #region SetInviteAdminUserPassword

        /// <summary>
        /// Function to Set Invite Admin User Password
        /// </summary>
        [HttpPost("SetInviteAdminUserPassword")]
        [Produces("application/json")]
        [ProducesResponseType(400)]
        [ProducesResponseType(200)]
        public async Task<IActionResult> SetInviteAdminUserPassword([FromBody] SetInviteUserPasswordRequestModel request)
        {
            // Unlike the reset actions, this relies only on ModelState from model binding and does
            // not call TryValidateModel again before the service call.
            if (!ModelState.IsValid)
            {
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            try
            {
                // Awaiting inside the try means a failure in the asynchronous service call is
                // caught below and returned as a 400 rather than propagating.
                var response = await _adminUserService.SetInviteAdminUserPasswordAsync(request);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AdminUserLoginController : SetInviteAdminUserPassword : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        #endregion

        #region ResendInvitationLink

        /// <summary>
        /// Function to Resend Invitation Link
        /// </summary>
        [HttpPost("ResendInvitationLink")]
        [Produces("application/json")]
        [ProducesResponseType(400)]
        [ProducesResponseType(200)]
        public async Task<IActionResult> ResendInvitationLink([FromBody] RequestIdModel request)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            try
            {
                // Only RequestId is passed to the service; request is dereferenced here, so a null
                // body inside this try would surface as a caught exception and a 400.
                var response = await _adminUserService.ResendInvitationLink(request.RequestId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("AdminUserLoginController : ResendInvitationLink : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        #endregion
    }
}
