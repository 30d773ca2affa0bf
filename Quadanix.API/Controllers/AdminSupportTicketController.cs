/*
 * Provides admin-only HTTP endpoints to list, read, change the status of, delete and comment on
 * support tickets. Each action checks its request body, hands the work to the support ticket
 * service, and returns the service's response with the status code that response carries. The
 * status update, delete and comment edit also pass the signed-in user's id from UserClaims to the
 * service; the two reads do not. Any exception is logged, turned into a model-state error and
 * returned as 400 Bad Request.
 */
using Quadanix.Interface.Services.SupportTicketService;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.SupportTickets;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.API.Controllers;

/// <summary>
/// Admin Support Ticket Controller
/// </summary>
/// <seealso cref="BaseController" />
[ApiVersion("1.0")]
[Route("api/v{version:apiVersion}/[controller]")]
[ApiController]
[Authorize(Roles = "AdminUser")]
public class AdminSupportTicketController : BaseController
{

    private readonly ILogger<AdminSupportTicketController> _logger;
    /// <summary>
    /// Every action hands its work to this service; the controller keeps no ticket state of its own
    /// between requests.
    /// </summary>
    private readonly ISupportTicketService _supportTicketService;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdminSupportTicketController"/> class.
    /// </summary>
    /// <param name="baseClass">The base class.</param>
    /// <param name="supportTicketService">The support ticket service.</param>
    /// <param name="logger">The logger.</param>
    public AdminSupportTicketController(IBaseClass baseClass, ISupportTicketService supportTicketService, ILogger<AdminSupportTicketController> logger) : base(baseClass)
    {
        _logger = logger;
        _supportTicketService = supportTicketService;
    }

    /// <summary>
    /// Gets all tickets for admin user with pagination and filtering.
    /// </summary>
    /// <param name="request">The Kendo data source request.</param>
    /// <returns>IActionResult response model.</returns>
    [HttpPost("GetAllTickets")]
    [Produces("application/json")]
    public async Task<IActionResult> GetAllTickets([FromBody] DataSourceRequestModel request)
    {
        try
        {
            // No error is added here, so the 400 lists only what model binding already placed in
            // ModelState.
            if (request == null)
            {
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            // Bundles the free-text search with the converted grid request, so the service
            // receives paging, sorting, filtering and search in one object.
            var searchFilterModel = new GridRequestFilterModel
            {
                CustomSearch = request.CustomSearch,
                KendoDataSourceRequest = request.ToKendoDataSourceRequest()
            };

            var response = await _supportTicketService.GetAllTicketsForAdminAsync(searchFilterModel);
            // The HTTP status is taken from response.Code, so the service, not this controller,
            // decides between success and failure codes on a normal return.
            return StatusCode(response.Code, response);
        }
        catch (Exception ex)
        {
            // Only the exception message is logged, not the stack trace.
            _logger.LogError($"{nameof(AdminSupportTicketController)} : GetAllTickets : {ex.Message}");
            // The exception message is returned to the caller in the body, and every thrown
            // failure, including server-side ones, becomes a 400 rather than a 500.
            ModelState.AddModelError(nameof(Exception), ex.Message);
            return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
        }
    }

    /// <summary>
    /// Update admin update ticket status
    /// </summary>
    /// <param name="request"></param>
    /// <returns>IActionResult response model.</returns>
    [HttpPost("UpdateStatus")]
    [Produces("application/json")]
    public async Task<IActionResult> UpdateStatus([FromBody] AdminSupportTicketUpdateRequestModel request)
    {
        try
        {
            // The null check runs first so the short-circuit stops request.TicketId being read on
            // a null body; nameof is resolved at compile time, so the key "TicketId" is safe to
            // build even then. An empty Guid counts as missing.
            if (request == null || request.TicketId == Guid.Empty)
            {
                ModelState.AddModelError(nameof(request.TicketId), "Ticket Id is required.");
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            // Status arrives as an int and is compared with the enum's underlying values; only
            // Resolved and NotValid require comments, and any other value goes to the service
            // without this check.
            if (request.Status == (int)SupportTicketStatus.Resolved || request.Status == (int)SupportTicketStatus.NotValid)
            {
                // Whitespace counts as empty: Status set to Resolved with AdminComments of "   "
                // is rejected with 400 before the service is called.
                if (string.IsNullOrWhiteSpace(request.AdminComments))
                {
                    ModelState.AddModelError(nameof(request.AdminComments), "Admin comments are required when status is Resolved or Rejected.");
                    return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
                }
            }

            // The signed-in user's id goes to the service along with the request, so the change is
            // made on behalf of the admin taking this action.
            var response = await _supportTicketService.UpdateAdminSupportTicketAsync(request, UserClaims.UserId);

            return StatusCode(response.Code, response);
        }
        catch (Exception ex)
        {
            _logger.LogError($"{nameof(AdminSupportTicketController)} : UpdateAdminTicket : {ex.Message}");
            ModelState.AddModelError(nameof(Exception), ex.Message);
            return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
        }
    }


    /// <summary>
    /// Delete admin ticket 
    /// </summary>
    /// <param name="request"></param>
    /// <returns>IActionResult response model.</returns>
    [HttpPost("DeleteTicket")]
    [Produces("application/json")]
    public async Task<IActionResult> DeleteTicket([FromBody] RequestIdModel request)
    {
        try
        {
            if (request == null || request.RequestId == Guid.Empty)
            {
                ModelState.AddModelError(nameof(request.RequestId), "Ticket Id is required.");
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            // Only the ticket id and the acting user's id are sent; whether the delete is allowed
            // or the ticket exists is settled by the service and shows up in response.Code.
            var response = await _supportTicketService.DeleteAdminSupportTicketAsync(request.RequestId,UserClaims.UserId);

            return StatusCode(response.Code, response);
        }
        catch (Exception ex)
        {
            _logger.LogError($"{nameof(AdminSupportTicketController)} : DeleteTicket : {ex.Message}");
            ModelState.AddModelError(nameof(Exception), ex.Message);
            return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
        }
    }

    /// <summary>
    /// Gets details of ticket by id
    /// </summary>
    /// <param name="request"></param>
    /// <returns>IActionResult response model.</returns>
    [HttpPost("GetTicketById")]
    [Produces("application/json")]
    public async Task<IActionResult> GetTicketById([FromBody] RequestIdModel request)
    {
        try
        {

            if (request == null || request.RequestId == Guid.Empty)
            {
                ModelState.AddModelError(nameof(request.RequestId), "Ticket Id is required.");
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            // Unlike the write actions, no user id is passed, so any caller in the AdminUser role
            // may read any ticket by its id.
            var response = await _supportTicketService.GetAdminTicketByIdAsync(request.RequestId);

            return StatusCode(response.Code, response);
        }
        catch (Exception ex)
        {
            _logger.LogError($"{nameof(AdminSupportTicketController)} : GetTicketById : {ex.Message}");
            ModelState.AddModelError(nameof(Exception), ex.Message);
            return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
        }
    }

    /// <summary>
    /// Updates admin comment
    /// </summary>
    /// <param name="request"></param>
    /// <returns>IActionResult response model.</returns>
    [HttpPost("EditTicket")]
    [Produces("application/json")]
    public async Task<IActionResult> EditTicket([FromBody] AdminSupportTicketEditCommentRequestModel request)
    {
        try
        {
            if (request == null || request.TicketId == Guid.Empty)
            {
                ModelState.AddModelError(nameof(request.TicketId), "Ticket Id is required.");
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }

            // Unlike UpdateStatus, this action does not check the comment text; any rules on it
            // are left to the service.
            var response = await _supportTicketService.EditAdminSupportTicketCommentAsync(request, UserClaims.UserId);

            return StatusCode(response.Code, response);
        }
        catch (Exception ex)
        {
            _logger.LogError($"{nameof(AdminSupportTicketController)} : EditAdminComment : {ex.Message}");
            ModelState.AddModelError(nameof(Exception), ex.Message);
            return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
        }
    }

}
