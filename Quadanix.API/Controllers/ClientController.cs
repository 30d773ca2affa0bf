/*
 * Serves the HTTP endpoints a signed-in client user calls for profile, password, agency, client
 * party, caregiver, meeting, support-ticket, availability, settings and logout work, each as a
 * thin pass-through to a service. Every action takes the caller's identity from UserClaims rather
 * than from the request body, and hands it with the request to IClientService or
 * ISupportTicketService. Two agency-code actions use the email claim and all others the user id.
 * Each action turns the returned ResponseViewModel into an HTTP result whose status is the
 * service's own Code. Input checks differ per action: some call TryValidateModel, some test for
 * null, empty Guids, blank text or non-positive paging, and some forward the body untouched.
 * Exceptions are logged by message and answered as a 400 built from ModelState, except in two
 * agency actions that answer 500.
 */
using Quadanix.Interface.Services.SupportTicketService;
using Quadanix.Library;
using Quadanix.Library.Enumeration;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Meetings;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.SupportTickets;
using Quadanix.Interface.Services.ClientService;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Quadanix.API.Controllers
{
    /// <summary>
    /// Routed under api/v{version}/Client, since the [controller] token takes the class name
    /// without its Controller suffix, at API version 1.0. The Authorize attribute admits only
    /// callers in the role named after TokenType.ClientUser, so every action can rely on UserClaims
    /// describing an authenticated client. With [ApiController], complex parameters without a
    /// binding attribute are read from the request body.
    /// </summary>
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [Authorize(Roles = nameof(Library.Models.TokenType.ClientUser))]
    public class ClientController : BaseController
    {
        /// <summary>
        /// Receives one error entry per failed action, made of the controller name, the action name
        /// and the exception message only, so no stack trace is logged here.
        /// </summary>
        private readonly ILogger<ClientController> _logger;
        /// <summary>
        /// Serves every client-facing action except support tickets. Each call returns a
        /// ResponseViewModel whose Code becomes the HTTP status of the reply.
        /// </summary>
        private readonly IClientService _clientService;
        /// <summary>
        /// Used only by the five support-ticket actions, and always given the caller's user id
        /// along with the request data.
        /// </summary>
        private readonly ISupportTicketService _supportTicketService;

        /// <summary>
        /// All three services arrive through dependency injection, and baseClass goes straight to
        /// BaseController. The fields are readonly, so they are set once here and shared by every
        /// action of this request's controller instance.
        /// </summary>
        public ClientController(IBaseClass baseClass, IClientService clientService, ISupportTicketService supportTicketService,
            ILogger<ClientController> logger) : base(baseClass)
        {
            _logger = logger;
            _clientService = clientService;
            _supportTicketService = supportTicketService;
        }

        /// <summary>
        /// <para>This API for Get client profile.</para>
        /// </summary>
        /// <response code="200">Client profile.</response>
        /// <response code="400">Error Response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [Produces("application/json")]
        [HttpGet("GetClientProfile")]
        public async Task<IActionResult> GetClientProfile()
        {

            // This empty ResponseViewModel is only a placeholder; the service result replaces it
            // before anything is returned.
            var response = new ResponseViewModel();

            try
            {

                // The profile read is always the caller's own, because the id comes from the token
                // claims and this GET takes no parameters at all.
                response = await _clientService.UserProfileById(UserClaims.UserId);
                
                // The HTTP status is whatever the service put in Code, so its choice passes
                // through unchanged; for example, Code 404 from the service becomes an HTTP 404
                // carrying the same body.
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetClientProfile : " + ex.Message);
                // Storing the message under the key Exception gives the following 400 its content.
                // The same log, record and BadRequest sequence closes almost every action below.
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API to update client profile.</para>
        /// </summary>
        /// <response code="200">Updated client profile.</response>
        /// <response code="400">Error Reponse.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [Produces("application/json")]
        [HttpPost("UpdateClientProfile")]
        public async Task<IActionResult> UpdateClientProfile(ClientProfileUpdateViewModel model)
        {
            // No [FromBody] is written, but under [ApiController] a complex parameter like this
            // model is still bound from the request body.
            var response = new ResponseViewModel();

            try
            {
                // The model is forwarded without a null or ModelState check in this action, and
                // the caller's claim id, not anything inside the model, is passed as the user to
                // update.
                response = await _clientService.UpdateUserProfile(model, UserClaims.UserId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : UpdateClientProfile : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// UpdateClientProfileImage.
        /// </summary>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [Produces("application/json")]
        [HttpPost("UpdateProfileImage")]
        public async Task<IActionResult> UpdateClientProfileImage([FromBody] UpdateClientProfileImageRequest? request)
        {
            // The placeholder is replaced by the service result on the success path and never
            // returned on the others.
            var response = new ResponseViewModel();
            try
            {
                // A null request is turned away before the service call. No error entry is added
                // first, so the 400 body holds only what ModelState already contains.
                if (request == null)
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                // Only the ImageName string from the request is forwarded, together with the
                // caller's id; nothing else in the body is used.
                response = await _clientService.UpdateClientProfileImageAsync(
                    UserClaims.UserId, request.ImageName);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : UpdateClientProfileImage : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API used to change password.</para>
        /// </summary>
        /// <response code="200">Return Change Password.</response>
        /// <response code="400">Error response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [Produces("application/json")]
        [HttpPost("ChangePassword")]
        public async Task<IActionResult> ChangePassword([FromBody] ClientChangePassRequestModel requestModel)
        {
            var response = new ResponseViewModel();

            // Runs before the try block and is the only direct ModelState.IsValid test in this
            // controller. It relies on errors that binding and validation of
            // ClientChangePassRequestModel already recorded.
            if (!ModelState.IsValid)
            {
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            try
            {

                // The caller's claim id, not anything in the request, decides whose password the
                // service changes.
                response = await _clientService.ChangeUserPassword(UserClaims.UserId, requestModel);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : ChangePassword : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API used to get client agency by code.</para>
        /// </summary>
        /// <response code="200">Return account associated agency.</response>
        /// <response code="400">Error response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("GetClientAgencyByCode")]
        public async Task<IActionResult> GetClientAgencyByCode([FromBody] RequestCodeModel? request)
        {
            // Unlike most actions, this placeholder is also what the failure path sends back, so
            // it matters that it starts empty.
            var response = new ResponseViewModel();
            try
            {
                // The null-forgiving operator only silences the compiler. A null body makes
                // request.Code throw inside the try, and the catch below answers it. The caller is
                // identified by the email claim here rather than by the user id.
                response = await _clientService.GetClientAgencyByCode(request!.Code, UserClaims.Email);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetClientAgencyByCode : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                // The 500 carries the blank response created at the top, so the exception text
                // added to ModelState just above is not sent to the client. For example, a null
                // body yields HTTP 500 with an empty ResponseViewModel.
                return StatusCode(500, response);
            }
            // Reached only after the service call returns, so Code here always comes from the
            // service.
            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// <para>This API used to submit non quadanix user as associated agency.</para>
        /// </summary>
        /// <response code="200">Return non quadanix user as associated agency.</response>
        /// <response code="400">Error response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("SubmitClientasAssociatedAgency")]
        public async Task<IActionResult> SubmitClientasAssociatedAgency([FromBody] SubmitAgencyByClientViewModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                // The request goes to the service with no null or validation check in this action,
                // paired with the caller's email claim.
                response = await _clientService.SubmitClientasAssociatedAgency(request, UserClaims.Email);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : SubmitClientasAssociatedAgency : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                // Same failure shape as GetClientAgencyByCode: status 500 with the blank response
                // from the top, not a 400 built from ModelState.
                return StatusCode(500, response);
            }
            return StatusCode(response.Code, response);
        }

        /// <summary>
        ///  <para>This API add agency when associated agency code is blank.</para>
        /// </summary>
        /// <response code="200">Return sumbit a non quadanix agency by client.</response>
        /// <response code="400">Error response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("ClientAgencyRegistration")]
        public async Task<IActionResult> ClientAgencyRegistration([FromBody] ClientAgencyRegistrationRequest? request)
        {
            var response = new ResponseViewModel();
            try
            {
                // request! passes a null body straight on to the service; this action does not
                // reject it itself. Here the user id, not the email, identifies the caller.
                response = await _clientService.ClientAgencyRegistration(request!, UserClaims.UserId);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : ClientAgencyRegistration : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                // Failures here come back as 400 from ModelState, unlike the two agency-code
                // actions above that answer 500.
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// /api/v1/client/GetAllAgencyListing
		/// For Get All Agency lists.
        /// </summary>
        /// <response code="200">Agency listing.</response>
        /// <response code="400">Error Reponse.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [Produces("application/json")]
        [HttpPost("GetAllAgencyListing")]
        public async Task<IActionResult> GetAllAgencyListing([FromBody] CommonSearchRequestModel request)
        {
            try
            {
                var response = new ResponseViewModel();

                // Both paging values must be at least 1. For example, Page 1 with PageSize 0 skips
                // the service and falls to the else branch, as does a null request.
                if (request != null && request.Page > 0 && request.PageSize > 0)
                {
                    response = await _clientService.GetAllAgencyListing(request, UserClaims.UserId);
                }
                else
                {
                    // The invalid case is answered with a ResponseViewModel carrying Code 400,
                    // which the shared return below turns into HTTP 400, instead of with
                    // ErrorHandler output as most other guards do.
                    response = new ResponseViewModel()
                    {
                        Message = "Invalid request.",
                        Code = 400
                    };
                }

                // One return serves both branches, so the status is either the service's Code or
                // the 400 set just above.
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetAllAgencyListing : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// /api/v1/client/GetClientPartyList
		/// For Get Client Party list.
        /// </summary>
        /// <response code="200">Client Party Listing.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("GetClientPartyList")]
        public async Task<IActionResult> GetClientPartyList()
        {
            var response = new ResponseViewModel();

            try
            {

                // A POST with no body: the list is chosen only by the caller's claim id.
                response = await _clientService.GetClientPartyList(UserClaims.UserId);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetClientPartyList : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// <para>This API Used to Regitser Client Party.</para>
        /// </summary>
        /// <response code="200">Client Party Registration.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("RegisterClientParty")]
        public async Task<IActionResult> RegisterClientParty([FromBody] ClientPartyRegistrationRequest? request)
        {
            var response = new ResponseViewModel();

            try
            {

                // A null request short-circuits before validation. Otherwise TryValidateModel
                // validates the bound object and records any failures in ModelState. Those entries
                // are what the else branch's BadRequest reports.
                if (request != null && TryValidateModel(request))
                    response = await _clientService.RegisterClientParty(request, UserClaims.UserId);
                else
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : RegisterClientParty : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            // Reached only when validation passed and the service returned, so the status is the
            // service's Code.
            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// /api/v1/client/GetClientPartyById
        /// This API used to view Client Party profile.
        /// </summary>
        /// <response code="200">Client Party profile.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("GetClientPartyById")]
        public async Task<IActionResult> GetClientPartyById([FromBody] RequestIdModel? request)
        {
            var response = new ResponseViewModel();

            try
            {

                // Same null-then-TryValidateModel gate. RequestId names the record and travels to
                // the service together with the caller's id.
                if (request != null && TryValidateModel(request))
                    response = await _clientService.GetClientPartyById(request.RequestId, UserClaims.UserId);
                else
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetClientPartyById : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// <para>This API used to update Client Party.</para>
        /// </summary>
        /// <response code="200">Update the Client Party.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("UpdateClientParty")]
        public async Task<IActionResult> UpdateClientParty([FromBody] UpdateClientPartyRequestModel? request)
        {
            var response = new ResponseViewModel();

            try
            {
                // Same gate as RegisterClientParty, so only a non-null request that passes its own
                // validation reaches the service.
                if (request != null && TryValidateModel(request))
                    response = await _clientService.UpdateClientParty(request, UserClaims.UserId);
                else
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : UpdateClientParty : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            return StatusCode(response.Code, response);
        }      
        
        /// <summary>
        /// <para>This API used to Delete Client Party API.</para>
        /// </summary>
        /// <response code="200">True or False Response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("DeleteClientParty")]
        public async Task<IActionResult> DeleteClientParty([FromBody] RequestIdModel? request)
        {
            var response = new ResponseViewModel();

            try
            {
                // Validation here is whatever RequestIdModel itself declares. Unlike the ticket
                // and meeting actions that take the same model, this action does not test for an
                // empty Guid explicitly.
                if (request != null && TryValidateModel(request))
                    response = await _clientService.DeleteClientParty(request.RequestId, UserClaims.UserId);
                else
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : DeleteClientParty : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// <para>This API is used to Create Meeting Directly API.</para>
        /// </summary>
        /// <response code="200">True or False Response.</response>        
        /// <response code="400">Error response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("CreateMeetingDirectly")]
        public async Task<IActionResult> CreateMeetingDirectly([FromBody] CreateMeetingRequest? request)
        {
            var response = new ResponseViewModel();

            try
            {
                // The meeting request is validated in full and then passed to the client service
                // along with the caller's id.
                if (request != null && TryValidateModel(request))
                    response = await _clientService.CreateMeetingDirectly(request, UserClaims.UserId);
                else
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : CreateMeetingDirectly : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// <para>This API is used to the get the Client view Caregiver Profile</para>
        /// </summary>
        /// <response code="200">True or False Response.</response>        
        /// <response code="400">Error response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("ClientViewCaregiverProfile")]
        public async Task<IActionResult> ClientViewCaregiverProfile([FromBody] RequestIdModel? request)
        {
            var response = new ResponseViewModel();

            try
            {
                // RequestId is handed to ClientViewCaregiverProfile. The same RequestIdModel
                // carries party, ticket and meeting ids in other actions, so its meaning depends
                // on the endpoint that receives it.
                if (request != null && TryValidateModel(request))
                    response = await _clientService.ClientViewCaregiverProfile(request.RequestId, UserClaims.UserId);
                else
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : ClientViewCaregiverProfile : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// <para>This API is use to Set Favorite/UnFavorite Caregiver API.</para>
        /// </summary>
        /// <response code="200">True or False Response.</response>        
        /// <response code="400">Error response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("SetFavoriteCaregiver")]
        public async Task<IActionResult> SetFavoriteCaregiver([FromBody] CaregiverFavoriteRequest? request)
        {
            var response = new ResponseViewModel();

            try
            {
                // After validation the whole CaregiverFavoriteRequest is passed on; this action
                // does not branch on any of its fields itself.
                if (request != null && TryValidateModel(request))
                    response = await _clientService.SetFavoriteCaregiver(request, UserClaims.UserId);
                else
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : SetFavoriteCaregiver : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// <para>This API is use to Get Support Ticket list for client.</para>
        /// </summary>
        /// <response code="200">When Results found.</response>
        /// <response code="400">When got Error.</response>
        [HttpPost("GetSupportTicketsList")]
        [Produces("application/json")]
        public async Task<IActionResult> GetSupportTicketsList([FromBody] DataSourceRequestModel request)
        {

            try
            {
                // Only Page is checked here, and PageSize is not, unlike the
                // CommonSearchRequestModel actions that require both to be positive. For example,
                // Page 0 is rejected, while Page 1 with PageSize 0 reaches the service. No error
                // entry is added before the 400.
                if (request == null || request.Page < 1)
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                // The listing comes from the support ticket service, with the caller's id passed
                // alongside the paging request.
                ResponseViewModel response = await _supportTicketService.GetSupportTicketsListForClientAsync(request, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetSupportTicketsList : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API is use to Get Support Ticket by Id for client.</para>
        /// </summary>
        /// <response code="200">Record Found.</response>
        /// <response code="204">No Record Found.</response>
        /// <response code="400">Error Response.</response>
        [HttpPost("GetSupportTicketById")]
        [Produces("application/json")]
        public async Task<IActionResult> GetSupportTicketById([FromBody] RequestIdModel request)
        {
            try
            {
                // A RequestId left out of the body keeps the Guid default, Guid.Empty, so this
                // check turns it away before the service is called.
                if (request == null || request.RequestId == Guid.Empty)
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                // The ticket id and the caller's id go together to the support ticket service.
                ResponseViewModel response = await _supportTicketService.GetSupportTicketByIdForClientAsync(request.RequestId, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetSupportTicketById : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API is use to Create Support Ticket for client.</para>
        /// </summary>
        /// <response code="200">Success.</response>
        /// <response code="400">Error Response.</response>
        [HttpPost("CreateSupportTicket")]
        [Produces("application/json")]
        public async Task<IActionResult> CreateSupportTicket([FromBody] ClientSupportTicketCreateRequestModel request)
        {
            try
            {
                // Title and Description must each hold at least one non-whitespace character. For
                // example, a Title of three spaces fails IsNullOrWhiteSpace and returns 400
                // without calling the service.
                if (request == null || string.IsNullOrWhiteSpace(request.Title) || string.IsNullOrWhiteSpace(request.Description))
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                // The validated request goes to the support ticket service with the caller's id.
                ResponseViewModel response = await _supportTicketService.CreateSupportTicketByClientAsync(request, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : CreateSupportTicket : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API is use to Edit Support Ticket for client.</para>
        /// </summary>
        /// <response code="200">Success.</response>
        /// <response code="400">Error Response.</response>
        [HttpPost("EditSupportTicket")]
        [Produces("application/json")]
        public async Task<IActionResult> EditSupportTicket([FromBody] ClientSupportTicketDetailViewModel request)
        {
            try
            {
                // The edit takes the full detail view model but checks only that TicketId is set;
                // every other field reaches the service as sent.
                if (request == null || request.TicketId == Guid.Empty)
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                ResponseViewModel response = await _supportTicketService.EditSupportTicketByClientAsync(request, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : EditSupportTicket : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API is use to Delete Support Ticket for client.</para>
        /// </summary>
        /// <response code="200">Success.</response>
        /// <response code="400">Error Response.</response>
        [HttpPost("DeleteSupportTicket")]
        [Produces("application/json")]
        public async Task<IActionResult> DeleteSupportTicket([FromBody] RequestIdModel request)
        {
            try
            {
                // Same empty-id guard as GetSupportTicketById, so only a request carrying a real
                // ticket id reaches the delete call.
                if (request == null || request.RequestId == Guid.Empty)
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                ResponseViewModel response = await _supportTicketService.DeleteSupportTicketByClientAsync(request.RequestId, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : DeleteSupportTicket : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// This API is used to update availability for client.
        /// </summary>
        /// <response code="200">When Availability record has been update it's return true.</response>
        /// <response code="404">When record not found.</response>
        /// <response code="400">When got Error.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [Produces("application/json")]
        [HttpPost("UpdateClientAvailability")]
        public async Task<IActionResult> UpdateClientAvailability([FromBody] ClientAvailabilityUpdateRequest request)
        {
            try
            {
                var response = new ResponseViewModel();

                // No null or validation check precedes this call, so whatever a null or partial
                // body means is decided by the service.
                response = await _clientService.UpdateClientAvailabilityAsync(request, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : UpdateClientAvailability : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API is use to the get the Client Requested Meeting list.</para>
        /// </summary>
        /// <response code="200">True or False Response.</response>        
        /// <response code="400">Error response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("GetRequestMeetingsList")]
        public async Task<IActionResult> GetRequestMeetingsList([FromBody] UserMeetingRequestedRequestModel request)
        {
            try
            {
                // Only a null body is refused here; the contents of the request are left to the
                // service.
                if (request == null)
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                // Requested meetings use their own service method and request type. The completed
                // and upcoming lists below share GetUsersMeetingsListAsync and differ only by a
                // status filter.
                ResponseViewModel response = await _clientService.GetRequestMeetingsListAsync(request, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetRequestMeetingsList : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API is use to the get the Client Completed Meeting list.</para>
        /// </summary>
        /// <response code="200">True or False Response.</response>        
        /// <response code="400">Error response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("GetCompletedMeetingsList")]
        public async Task<IActionResult> GetCompletedMeetingsList([FromBody] UserMeetingRequestModel request)
        {
            try
            {
                if (request == null)
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                // The status filter is the Completed member of Enums.MeetingStatus, converted to a
                // byte. Convert.ToByte would throw OverflowException if that member's value were
                // outside 0 to 255, and the catch would then answer 400.
                ResponseViewModel response = await _clientService.GetUsersMeetingsListAsync(request, UserClaims.UserId, Convert.ToByte(Enums.MeetingStatus.Completed));

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetCompletedMeetingsList : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// /api/v1/client/GetMeetingById
        /// This API used to view meeting by Id.
        /// </summary>
        /// <response code="200">Meeting profile.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("GetMeetingById")]
        public async Task<IActionResult> GetMeetingById([FromBody] RequestIdModel request)
        {
            var response = new ResponseViewModel();

            try
            {
                // The meeting id must be present and non-empty before the lookup; otherwise the
                // result is a 400 holding only existing ModelState entries.
                if (request == null || request.RequestId == Guid.Empty)
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                // The meeting id and the caller's id are passed together, and the result is
                // returned after the try block.
                response = await _clientService.GetMeetingById(request.RequestId, UserClaims.UserId);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetMeetingById : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
            return StatusCode(response.Code, response);
        }

        /// <summary>
        /// <para>This API is use to the get the Client Upcoming Meeting list.</para>
        /// </summary>
        /// <response code="200">True or False Response.</response>        
        /// <response code="400">Error response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [Produces("application/json")]
        [HttpPost("GetUpcomingMeetingList")]
        public async Task<IActionResult> GetUpcomingMeetingList([FromBody] UserMeetingRequestModel request)
        {
            try
            {
                if (request == null)
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                // Upcoming is expressed as the Accepted status. This is the same service call as
                // GetCompletedMeetingsList with only the status argument changed.
                ResponseViewModel response = await _clientService.GetUsersMeetingsListAsync(request, UserClaims.UserId, Convert.ToByte(Enums.MeetingStatus.Accepted));

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetUpcomingMeetingList : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API is use to Cancel Meeting for client.</para>
        /// </summary>
        /// <response code="200">Success.</response>
        /// <response code="400">Error Response.</response>
        [HttpPost("CancelMeeting")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> CancelMeeting([FromBody] MeetingCancelandDeclineNoteRequestModel request)
        {
            var response = new ResponseViewModel();

            try
            {
                // Both a non-empty MeetingId and a Notes value with at least one non-whitespace
                // character are required. Failing either one ends the request here.
                if (request == null || request.MeetingId == Guid.Empty || string.IsNullOrWhiteSpace(request.Notes))
                {
                    // Unlike the plain guards elsewhere, this adds its own entry, so the 400 body
                    // always contains at least this message.
                    ModelState.AddModelError("InvalidRequest", "MeetingId and CancellationNote are required.");
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                // The note travels to the service as a separate string argument rather than inside
                // the request model.
                response = await _clientService.CancelMeetingAsync(request.MeetingId, UserClaims.UserId, request.Notes);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : CancelMeeting : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API is use to Add Meeting Note for client.</para>
        /// </summary>
        /// <response code="200">Success.</response>
        /// <response code="400">Error Response.</response>
        [HttpPost("AddClientMeetingNote")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> AddClientMeetingNote([FromBody] MeetingNoteRequestModel request)
        {
            var response = new ResponseViewModel();

            try
            {
                // Same gate as CancelMeeting: an empty MeetingId or a blank Notes value is refused
                // before the service is reached.
                if (request == null || request.MeetingId == Guid.Empty || string.IsNullOrWhiteSpace(request.Notes))
                {
                    ModelState.AddModelError("InvalidRequest", "MeetingId and Note are required.");
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                // Here the whole MeetingNoteRequestModel is forwarded after the check, rather than
                // its fields one by one.
                response = await _clientService.AddClientMeetingNoteAsync(request, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : AddClientMeetingNote : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API is use to Reschedule meeting Meeting by client.</para>
        /// </summary>
        /// <response code="200">Success.</response>
        /// <response code="400">Error Response.</response>
        [HttpPost("RescheduleMeeting")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> RescheduleMeeting([FromBody] RescheduleMeetingRequestModel request)
        {
            var response = new ResponseViewModel();

            try
            {
                // Only a null request or an empty MeetingId is refused here. StartTime and EndTime
                // are named in the message below, but they reach the service without any check in
                // this action.
                if (request == null
                    || request.MeetingId == Guid.Empty)
                {
                    ModelState.AddModelError("InvalidRequest", "MeetingId, StartTime, and EndTime are required.");
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                // The full reschedule model and the caller's id go to the service, which decides
                // the resulting Code.
                response = await _clientService.RescheduleMeetingAsync(request, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : RescheduleMeeting : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API used to get Pair Client With Caregiver list.</para>
        /// </summary>
        /// <response code="200">For listing of all Pair Client With Caregiver.</response>
        /// <response code="400">Error response.</response>
        [HttpPost("GetPairClientWithCaregiverList")]
        [Produces("application/json")]
        public async Task<IActionResult> GetPairClientWithCaregiverList([FromBody] CommonSearchRequestModel request)
        {
            var response = new ResponseViewModel();

            try
            {
                // Same paging rule as GetAllAgencyListing: Page and PageSize must both be at least
                // 1, or the reply is a ResponseViewModel with Code 400.
                if (request != null && request.Page > 0 && request.PageSize > 0)
                {
                    response = await _clientService.GetPairClientWithCaregiver(request, UserClaims.UserId);
                }
                else
                {
                    // This invalid-request reply is returned through the same StatusCode call as a
                    // service result, so its HTTP status is 400.
                    response = new ResponseViewModel()
                    {
                        Message = "Invalid request.",
                        Code = 400
                    };
                }

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetPairClientWithCaregiverList : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// This API is used to Pair Client With Caregiver.
        /// </summary>
        /// <response code="200">Success.</response>
        /// <response code="400">Error response.</response>
        [HttpPost("PairClientWithCaregiver")]
        [Produces("application/json")]
        public async Task<IActionResult> PairClientWithCaregiver([FromBody] ClientCaregiverPairingRequestModel? request)
        {
            try
            {
                // A null request or an empty CaregiverId is refused before the service is called.
                // The caller's claim id is supplied separately as the other side of the pairing.
                if (request == null || request.CaregiverId == Guid.Empty)
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                ResponseViewModel response = await _clientService.PairClientWithCaregiverAsync(request, UserClaims.UserId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : PairClientWithCaregiver : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Accept a meeting invitation.
        /// </summary>
        [HttpPost("AcceptMeeting")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> AcceptMeeting([FromBody] RequestIdModel request)
        {
            var response = new ResponseViewModel();

            try
            {
                // The meeting to accept is carried in RequestId. A null or empty value adds its
                // own error entry before the 400.
                if (request == null || request.RequestId == Guid.Empty)
                {
                    ModelState.AddModelError("InvalidRequest", "MeetingId is required.");
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                // Acceptance is requested with the meeting id and the caller's id; the service
                // sets the resulting status.
                response = await _clientService.AcceptMeetingAsync(request.RequestId,UserClaims.UserId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : AcceptMeeting : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Decline a meeting invitation.
        /// </summary>
        [HttpPost("DeclineMeeting")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        public async Task<IActionResult> DeclineMeeting([FromBody] MeetingCancelandDeclineNoteRequestModel request)
        {
            var response = new ResponseViewModel();

            try
            {
                // Same gate as CancelMeeting, so an empty MeetingId also gets the message about
                // the decline note.
                if (request == null || request.MeetingId == Guid.Empty || string.IsNullOrWhiteSpace(request.Notes))
                {
                    ModelState.AddModelError("InvalidRequest", "DeclineNote is required.");
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }

                // The decline note is passed as its own argument, like the cancellation note in
                // CancelMeeting.
                response = await _clientService.DeclineMeetingAsync(request.MeetingId, UserClaims.UserId, request.Notes);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : DeclineMeeting : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API used to delete Client Account.</para>
        /// </summary>
        /// <response code="200">Client profile Delete.</response>
        /// <response code="400">Error Reponse.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [Produces("application/json")]
        [HttpPost("DeleteClientAccount")]
        public async Task<IActionResult> DeleteClientAccount()
        {
            var response = new ResponseViewModel();

            try
            {

                // Deletion targets only the caller's own account: this action accepts no id from
                // the request.
                response = await _clientService.DeleteProfileById(UserClaims.UserId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : DeleteClientAccount : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }         
        }

        /// <summary>
        /// <para>This API for Get client Associated Agency.</para>
        /// </summary>
        /// <response code="200">Client associated Agency confirmation.</response>
        /// <response code="400">Error Response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [Produces("application/json")]
        [HttpGet("GetClientAssociatedAgencies")]
        public async Task<IActionResult> GetClientAssociatedAgencies()
        {

            var response = new ResponseViewModel();

            try
            {

                // The agencies are looked up by the caller's claim id alone, since the GET takes
                // no parameters.
                response = await _clientService.GetAssociatedAgenciesById(UserClaims.UserId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetClientAssociatedAgencies : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API used to update client update update status for caregiver.</para>
        /// </summary>
        /// <response code="200">Update client status for caregiver.</response>
        /// <response code="400">Error Reponse.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [Produces("application/json")]
        [HttpPost("LookingForCaregiverUpdateStatus")]
        public async Task<IActionResult> LookingForCaregiverUpdateStatus([FromBody] RequestStatusModel request)
        {
            try
            {
                var response = new ResponseViewModel();

                // request.Status is read with no null check, so a null body throws here and the
                // catch answers 400 with the exception message.
                response = await _clientService.LookingForCaregiverUpdateStatus(request.Status, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : LookingForCaregiverUpdateStatus : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// /api/v1/client/Logout.
        /// <para>This API is used to Logout</para>
        /// </summary>  
        /// <response code="200">Logout Successfully.</response>
        /// <response code="400">Error Response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [Produces("application/json")]
        [HttpPost("Logout")]
        public async Task<IActionResult> Logout([FromBody] LogoutRequestModel logout)
        {
            var response = new ResponseViewModel();

            try
            {

                // The LogoutRequestModel is forwarded as received, together with the caller's id;
                // this action does nothing else itself.
                response = await _clientService.Logout(logout, UserClaims.UserId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : Logout : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }            
        }

        /// <summary>
        /// <para>This API is use to Get Favorite Caregivers.</para>
        /// </summary>
        /// <response code="200">Get Favorite Caregivers.</response> 
        /// <response code="400">Error Response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [HttpPost("GetFavoriteCaregivers")]
        [Produces("application/json")]
        public async Task<IActionResult> GetFavoriteCaregivers([FromBody] CommonSearchRequestModel request)
        {
            try
            {
                // Same positive Page and PageSize rule as the listing actions. A failure here,
                // however, returns ErrorHandler output rather than a ResponseViewModel with Code
                // 400.
                if (request == null || request.Page <= 0 || request.PageSize <= 0)
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));

                // Reached only with valid paging, so the service always receives Page and PageSize
                // of at least 1.
                var response = await _clientService.GetFavoriteCaregivers(request, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetFavoriteCaregivers : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API is use to Get Independent Client Setting Data.</para>
        /// </summary>
        /// <response code="200">Get Independent Client Setting Data.</response> 
        /// <response code="400">Error Response.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)]
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [HttpGet("GetIndependentClientSettingData")]
        [Produces("application/json")]
        public async Task<IActionResult> GetIndependentClientSettingData()
        {
            try
            {
                // The settings are read for the caller's claim id alone, since this GET takes no
                // parameters.
                var response = await _clientService.GetIndependentClientSettingData(UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : GetIndependentClientSettingData : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// <para>This API is use to Update Independent Client Status.</para>
        /// </summary>
        /// <response code="200">Independent Client Status Updated! Continue app flow.</response>
        /// <response code="400">User not found or invalid request.</response>
        /// <response code="500">Failed to update Independent Client Status.</response>
        [ProducesResponseType(typeof(ResponseViewModel), 200)] 
        [ProducesResponseType(typeof(ErrorResponse), 400)]
        [HttpPost("UpdateIndependentClientStatus")]
        [Produces("application/json")]
        public async Task<IActionResult> UpdateIndependentClientStatus(IndependentClientFlagModel model)
        {
            try
            {
                // The model is bound from the body by [ApiController] inference and passed on
                // without checks. A 500 reply can come only from the service's Code, because the
                // catch below answers 400.
                var response = await _clientService.UpdateIndependentClientStatus(model, UserClaims.UserId);

                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("ClientController : UpdateIndependentClientStatus : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }
    }
}
