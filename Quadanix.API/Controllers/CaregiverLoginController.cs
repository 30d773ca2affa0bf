/*
 * Provides the caregiver account endpoints for sign-in, registration, activation, resending
 * verification codes, password reset and agency search. Each action hands the request body to one
 * caregiver service call. It then replies with the status code the service put in the response's
 * Code, and sends the whole response as the body. Most actions first check for null and run model
 * validation. A failed check and any thrown exception both end as a 400 built from ModelState. A
 * thrown exception is first logged and its message added to ModelState under the key "Exception".
 */
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.AdminUser;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Interface.Services.CaregiverService;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Client;
using Microsoft.AspNetCore.Mvc;

namespace Quadanix.API.Controllers
{
    /// <summary>
    /// With ApiVersion 1.0 and this route template, Login answers for example at
    /// api/v1.0/CaregiverLogin/Login, because [controller] drops the Controller suffix from the
    /// class name. No Authorize attribute appears here, unlike on the payment and search
    /// controllers.
    /// </summary>
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    public class CaregiverLoginController : BaseController
    {
        private readonly ILogger<CaregiverLoginController> _logger;
        private readonly ICaregiverService _caregiverService;
        /// <summary>
        /// baseClass goes to BaseController unchanged. Only the service and the logger are stored
        /// here, and every action below uses them.
        /// </summary>
        public CaregiverLoginController(IBaseClass baseClass, ICaregiverService caregiverService, ILogger<CaregiverLoginController> logger) : base(baseClass)
        {
            _logger = logger;
            _caregiverService = caregiverService;
        }

        /// <summary>
        /// Clinical Staff Login
        /// </summary>
        /// <param name="request">CaregiverLoginRequest</param>
        [HttpPost("Login")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> Login([FromBody] CaregiverLoginRequest request)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // The null test comes first, so TryValidateModel is never handed null.
                // TryValidateModel runs the model's validation rules and records any failures in
                // ModelState. Either failure falls through to the 400 below, which carries the
                // collected ModelState errors.
                if (request != null && TryValidateModel(request))
                {
                    response = await _caregiverService.Login(request);
                    // The HTTP status is whatever the service put in Code. For example, a Code of
                    // 401 becomes a 401 reply whose body is the same response object. The
                    // controller adds no status logic of its own.
                    return StatusCode(response.Code, response);
                }
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            catch (Exception ex)
            {
                // The log entry holds only the exception message, prefixed with the controller and
                // action names so that lines from different actions can be told apart.
                _logger.LogError("CaregiverLoginController : Login : " + ex.Message);
                // Adding the message under the Exception key lets the same helper that reports
                // validation failures also report thrown errors. The caller therefore sees one
                // error shape for both cases.
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Clinical Staff Registration
        /// </summary>
        /// <param name="request">CaregiverRegistrationRequest</param>
        [HttpPost("Registration")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> Registration([FromBody] CaregiverRegistrationRequest request)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // This is the same gate as in Login: null or invalid registration data never
                // reaches the service.
                if (request != null && TryValidateModel(request))
                {
                    response = await _caregiverService.Registration(request);
                    // Both success and a failure reported by the service return here, with the
                    // service's own Code.
                    return StatusCode(response.Code, response);
                }
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            catch (Exception ex)
            {
                _logger.LogError("CaregiverLoginController : Registration : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Clinical Staff [Activation]
        /// </summary>
        /// <param name="userActivation">ActivationModel</param>
        [HttpPost("CaregiverActivation")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> CaregiverActivation([FromBody] ActivationModel userActivation)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                if (userActivation is not null && TryValidateModel(userActivation))
                {
                    // Unlike in Login, the reply is built after the if/else. The else branch
                    // returns early, so the shared return below is reached only after the service
                    // call has filled response.
                    response = await _caregiverService.ActivateUser(userActivation);
                }
                else
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("CaregiverLoginController : CaregiverActivation : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Clinical Staff Resend Verification Code
        /// </summary>
        /// <param name="resendVerificationCodeModel">ResendVerificationCode</param>
        [HttpPost("ResendVerificationCode")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> ResendVerificationCode([FromBody] ResendVerificationCode resendVerificationCodeModel)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                if (resendVerificationCodeModel is not null && TryValidateModel(resendVerificationCodeModel))
                {
                    // VerificationCodeType arrives as an int and is compared with the enum's cast
                    // values. ResetPassword selects the reset-code sender, and Activation selects
                    // the activation-code sender.
                    if (resendVerificationCodeModel.VerificationCodeType == (int)VerificationCodeType.ResetPassword)
                    {
                        response = await _caregiverService.SendPasswordResetCode(resendVerificationCodeModel);
                    }
                    else if (resendVerificationCodeModel.VerificationCodeType == (int)VerificationCodeType.Activation)
                    {
                        response = await _caregiverService.SendActivationCode(resendVerificationCodeModel);
                    }
                    else
                    {
                        // Any other integer has already passed model validation, so this branch
                        // builds the 400 itself. It returns through StatusCode below as a
                        // ResponseViewModel with a resource message, not as ModelState errors.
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
                _logger.LogError("CaregiverLoginController : ResendVerificationCode : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Clinical Staff Reset Password
        /// </summary>
        /// <param name="resetPasswordModel">CaregiverResetPasswordModel</param>
        [HttpPost("ResetPassword")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> ResetPassword([FromBody] CaregiverResetPasswordModel resetPasswordModel)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                if (resetPasswordModel is not null && TryValidateModel(resetPasswordModel))
                {
                    // Validated reset data goes to the service, which decides the reply's status
                    // through Code.
                    response = await _caregiverService.ResetPassword(resetPasswordModel);
                }
                else
                {
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("CaregiverLoginController : ResetPassword : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Search Caregiver Agency List
        /// </summary>
        /// <param name="request">RequestTextIdModel</param>
        [HttpPost("SearchCaregiverAgencyList")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        public async Task<IActionResult> SearchCaregiverAgencyList([FromBody] RequestTextIdModel request)
        {
            // This action skips the null check and the TryValidateModel call used elsewhere. A
            // null body makes request.Text throw, and the catch turns that into a 400 carrying the
            // exception message.
            try
            {
                ResponseViewModel response = new ResponseViewModel();
                // Only the Text property of the body is passed to the agency lookup.
                response = await _caregiverService.GetAllAgencyAsync(request.Text);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("CaregiverLoginController : SearchCaregiverAgencyList : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
