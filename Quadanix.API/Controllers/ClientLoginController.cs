/*
 * Serves the client-side account flow over HTTP POST: login, registration, activation, resending
 * verification or reset codes, password reset, and setting a password or resending the mail for an
 * invited client user. Each action checks its body, hands it to IClientService or
 * IAgencyClientService, and returns the service's ResponseViewModel with the status code the
 * service put in response.Code. Invalid input and any exception both come back as 400 built by
 * ErrorHandler.GetModelStateErrors from ModelState. Exceptions are also logged, and their message
 * is added to ModelState under the key "Exception". The controller keeps no per-request state in
 * its fields, only the injected services.
 */
using Quadanix.API.Controllers;
using Quadanix.Interface.Services.ClientService;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Quadanix.API.Controllers
{
    /// <summary>
    /// ClientLoginController
    /// </summary>
    /// <seealso cref="Quadanix.API.Controllers.BaseController" />
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    public class ClientLoginController : BaseController
    {
        /// <summary>
        /// Receives one entry per caught exception, holding the controller name, the action name
        /// and the exception message.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger<ClientLoginController> _logger;
        private readonly IClientService _clientService;
        /// <summary>
        /// Used only by the two invited-user actions at the end; every other action goes through
        /// _clientService.
        /// </summary>
        private readonly IAgencyClientService _agencyClientService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientLoginController" /> class.
        /// </summary>
        /// <param name="baseClass">IBaseClass</param>
        /// <param name="clientService">clientService</param>
        /// <param name="logger">logger</param>
        public ClientLoginController(
            IBaseClass baseClass, 
            IClientService clientService, 
            Microsoft.Extensions.Logging.ILogger<ClientLoginController> logger,
            IAgencyClientService agencyClientService) : base(baseClass)
        {
            _logger = logger;
            _clientService = clientService;
            _agencyClientService = agencyClientService;
        }

        /// <summary>
        /// Client Login
        /// </summary>
        /// <param name="request">ClientLoginRequestModel</param>
        /// <returns></returns>
        [HttpPost("Login")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> Login([FromBody] ClientLoginRequestModel request)
        {
            // Replaced by the service result on the valid path; this empty instance is never
            // returned, since every other path returns early.
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                // TryValidateModel re-runs validation on the bound object and records any failures
                // in ModelState, which the else branch reports; a null body skips it and reports
                // whatever binding left in ModelState.
                if (request != null && TryValidateModel(request))
                {
                    response = await _clientService.Login(request);
                }
                else
                {
                    // Returned directly, so the body here is the error list from ErrorHandler, not
                    // a ResponseViewModel.
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }
            }
            catch (Exception ex)
            {
                // The log text is prefixed with controller and action name, the same pattern every
                // catch block in these controllers uses.
                _logger.LogError("ClientLoginController : Login : " + ex.Message);
                // Adding the message to ModelState gives exceptions the same 400 error shape as
                // validation failures.
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            // The HTTP status follows the service's Code, so whatever the service chose is passed
            // through; for example Code 401 yields HTTP 401 with the same body.
            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// Client Users Activation
        /// </summary>
        /// <param name="userActivation">userActivation</param>
        /// <returns></returns>
        [HttpPost("ClientActivation")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> ClientActivation([FromBody] ClientActivationModel userActivation)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                if (userActivation != null && TryValidateModel(userActivation))
                {
                    // Any outcome the service reports, success or not, comes back through
                    // response.Code rather than as an exception.
                    response = await _clientService.ActivateUser(userActivation);
                }
                else
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientLoginController : ClientActivation : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// ResendVerificationCode
        /// </summary>
        /// <param name="resendVerificationCodeModel">ClientResendVerificationCode</param>
        /// <returns></returns>
        [HttpPost("ResendVerificationCode")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> ResendVerificationCode([FromBody] ClientResendVerificationCode resendVerificationCodeModel)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                if (resendVerificationCodeModel != null && TryValidateModel(resendVerificationCodeModel))
                {
                    // VerificationCodeType arrives as an int and is matched against the enum
                    // values, so one endpoint serves both the password-reset code and the
                    // activation code.
                    if (resendVerificationCodeModel.VerificationCodeType == (int)VerificationCodeType.ResetPassword)
                    {
                        response = await _clientService.SendPasswordResetCode(resendVerificationCodeModel);
                    }
                    else if (resendVerificationCodeModel.VerificationCodeType == (int)VerificationCodeType.Activation)
                    {
                        response = await _clientService.SendActivationCode(resendVerificationCodeModel);
                    }
                    else
                    {
                        // A value matching neither ResetPassword nor Activation gets a 400 through
                        // the normal StatusCode path, carrying the InvalidVerificationCodeType
                        // message instead of ModelState errors.
                        response.Code = 400;
                        response.Message = CommonResources.InvalidVerificationCodeType;
                    }
                }
                else
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                // Both service branches and the invalid-type branch meet here, so the status
                // always comes from response.Code.
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientLoginController : ResendVerificationCode : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Client Reset Password
        /// </summary>
        /// <param name="resetPasswordModel">resetPasswordModel</param>
        /// <returns></returns>
        [HttpPost("ResetPassword")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> ResetPassword([FromBody] ClientResetPasswordModel resetPasswordModel)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                if (resetPasswordModel != null && TryValidateModel(resetPasswordModel))
                {
                    // All reset logic is in the service; this action only gates on the null check
                    // and model validation.
                    response = await _clientService.ResetPassword(resetPasswordModel);
                }
                else
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientLoginController : ResetPassword : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Client User Registration
        /// </summary>
        /// <param name="request">ClientRegistrationRequest</param>
        /// <returns></returns>
        [HttpPost("Registration")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> Registration([FromBody] ClientRegistrationRequest request)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                if (request != null && TryValidateModel(request))
                {
                    // Same shape as Login: validate, call the service, then return its Code after
                    // the try block.
                    response = await _clientService.Registration(request);
                }
                else
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientLoginController : Registration : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// Sets the user's password for invited client
        /// </summary>
        /// <param name="request">The request model containing the invitation ID and new password</param>
        /// <returns>Success response if password is set successfully</returns>
        [HttpPost("SetInviteClientUserPassword")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<IActionResult> SetInviteClientUserPassword([FromBody] Library.ViewModels.AgencyUser.SetInviteUserPasswordRequestModel request)
        {
            // Only ModelState.IsValid is checked, with no null test or TryValidateModel, so this
            // relies on what model binding already recorded.
            if (!ModelState.IsValid)
            {
                // Returned before the try, so this 400 is never logged.
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            try
            {
                // The invited-user password is set through IAgencyClientService with the
                // AgencyUser request model, not through the client service the other actions use.
                ResponseViewModel response = await _agencyClientService.SetInviteClientUserPasswordAsync(request);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientLoginController : SetInviteClientUserPassword : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Resends the user invitation email for the specified user.
        /// </summary>
        /// <param name="request">Request containing the user ID.</param>
        /// <returns>Success or error response.</returns>
        [HttpPost("ResendClientInvitationMail")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<IActionResult> ResendClientInvitationMail([FromBody] Library.ViewModels.Common.RequestIdModel request)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            try
            {
                // Only RequestId is passed on; the dereference is inside the try, so a null body
                // throws and comes back as a 400 carrying the exception message.
                ResponseViewModel response = await _agencyClientService.ResendInvitationMail(request.RequestId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientLoginController : ResendClientInvitationMail : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);

                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
