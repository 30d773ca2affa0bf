/*
 * Stores support tickets through the EF context and answers each action with a ResponseViewModel.
 * Every lookup starts from Tickets, which leaves out rows whose Status is Delete, so a deleted
 * ticket behaves as missing and yields 404. Client actions also match AddedById, so a client
 * reaches only its own tickets. Most actions run inside Guarded, which turns any exception into a
 * logged 500. The administrators' grid instead runs a stored procedure on the configured
 * connection string with GridQuery's filter and sort. Creating a ticket and changing its status
 * send notifications through INotificationRepository after the ticket is saved.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Interface.Repository.SupportTicketRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Notification;
using Quadanix.Library.ViewModels.SupportTickets;
using System.Data;

namespace Quadanix.Repository.SupportTicketRepository
{
    /// <summary>
    /// Support tickets: a client raises, edits and deletes its own; administrators see all of
    /// them in a grid, answer, resolve or reject them. A deleted ticket keeps its row with
    /// Status Delete.
    /// </summary>
    public class SupportTicketRepository : ISupportTicketRepository
    {
        /// <summary>
        /// Tracks the entities loaded here; each change method edits a tracked ticket and then
        /// calls SaveChangesAsync on this context.
        /// </summary>
        private readonly QuadanixContext _context;
        /// <summary>
        /// Read only by the admin grid, whose stored procedure runs through DbHelper rather than
        /// through the context.
        /// </summary>
        private readonly string ConnectionString;
        private readonly INotificationRepository _notificationRepository;
        private readonly ILogger<SupportTicketRepository> _logger;

        /// <summary>
        /// Throws at construction when DefaultConnection is absent, so a missing setting fails when
        /// the repository is created rather than at the first grid request.
        /// </summary>
        public SupportTicketRepository(QuadanixContext context, IConfiguration configuration, INotificationRepository notificationRepository, ILogger<SupportTicketRepository> logger)
        {
            _logger = logger;
            _context = context;
            ConnectionString = configuration.GetConnectionString("DefaultConnection")
                           ?? throw new NullReferenceException("ConnectionString");
            _notificationRepository = notificationRepository;
        }

        /// <summary>
        /// Runs a ticket action; a failure is logged and answered with 500, as the other
        /// repositories answer it.
        /// </summary>
        private async Task<ResponseViewModel> Guarded(string action, Func<Task<ResponseViewModel>> run)
        {
            try
            {
                // Awaiting here, instead of returning the task, is what lets an exception thrown
                // inside run reach the catch below.
                return await run();
            }
            catch (Exception ex)
            {
                // The action name is logged as a structured field, so entries from different
                // methods can be told apart.
                _logger.LogError(ex, "SupportTicketRepository : {Action}", action);
                return new ResponseViewModel { Status = false, Code = 500, Message = CommonResources.SomethingWentWrongErrorMsg };
            }
        }

        /// <summary>
        /// Each call builds a new response, so a caller can change the one it gets without
        /// affecting other calls.
        /// </summary>
        private static ResponseViewModel NotFound() => new()
        {
            Status = false,
            Code = 404,
            Message = string.Format(CommonResources.NotFound, "Support ticket")
        };

        /// <summary>
        /// Base query for every lookup here. Tickets whose Status is Delete are filtered out, so
        /// each method then reports them as not found.
        /// </summary>
        private IQueryable<SupportTicket> Tickets => _context.SupportTickets.Where(t => t.Status != (byte)Status.Delete);

        /// <summary>
        /// Loads the given tickets with their documents, then projects them in memory after
        /// ToListAsync. A document's URL is the settings row's Cdnurl, then
        /// SupportTicketFolderName, then the file name: folder "a/tickets/" and file "x.pdf" give
        /// "a/tickets/x.pdf". With no settings row the URL is just the file name.
        /// </summary>
        private async Task<List<ClientSupportTicketListViewModel>> ClientTickets(IQueryable<SupportTicket> tickets)
        {
            // Only the first settings row is read.
            var setting = await _context.Settings.FirstOrDefaultAsync();
            var folder = setting == null ? string.Empty : setting.Cdnurl + setting.SupportTicketFolderName;
            return (await tickets.Include(t => t.SupportTicketDocuments).ToListAsync()).Select(t => new ClientSupportTicketListViewModel
            {
                TicketId = t.Id,
                Title = t.Title,
                Description = t.Description,
                TicketStatus = t.TicketStatus,
                AdminComment = t.AdminComment,
                CreatedOn = t.CreatedOn,
                FileNames = string.Join(",", t.SupportTicketDocuments.Select(d => d.FileName)),
                FileDetails = t.SupportTicketDocuments.Select(d => new ClientFileDetailModel { FileName = d.FileName, FileUrl = folder + d.FileName }).ToList()
            }).ToList();
        }

        public Task<ResponseViewModel> GetSupportTicketsListForClientAsync(DataSourceRequestModel request, Guid userId) => Guarded(nameof(GetSupportTicketsListForClientAsync), async () =>
        {
            // Only the caller's own tickets that are not deleted.
            var mine = Tickets.Where(t => t.AddedById == userId);
            // A null, empty or whitespace search means no text filter; any other term must appear
            // in the title or the description.
            if (!string.IsNullOrWhiteSpace(request.CustomSearch))
                mine = mine.Where(t => t.Title.Contains(request.CustomSearch) || t.Description.Contains(request.CustomSearch));
            // Newest first, with Page counted from 1: Page 3 with PageSize 10 skips 20 rows and
            // takes the next 10.
            var page = mine.OrderByDescending(t => t.CreatedOn).Skip((request.Page - 1) * request.PageSize).Take(request.PageSize);
            // Total counts the whole filtered set, not just this page, so the client can work out
            // how many pages there are.
            return new ResponseViewModel
            {
                Data = new ClientSupportTicketDataModel { Total = await mine.CountAsync(), Tickets = await ClientTickets(page) },
                Message = string.Format(CommonResources.retrievedsuccessfully, "Support tickets")
            };
        });

        public Task<ResponseViewModel> GetSupportTicketByIdForClientAsync(Guid ticketId, Guid userId) => Guarded(nameof(GetSupportTicketByIdForClientAsync), async () =>
        {
            // Matching both the id and the owner means another client's ticket answers 404, the
            // same as a missing one.
            var ticket = (await ClientTickets(Tickets.Where(t => t.Id == ticketId && t.AddedById == userId))).FirstOrDefault();
            return ticket == null ? NotFound() : new ResponseViewModel { Data = ticket, Message = string.Format(CommonResources.retrievedsuccessfully, "Support ticket") };
        });

        /// <summary>
        /// Stores the client's ticket, pending and unseen, and tells every active administrator.
        /// </summary>
        public Task<ResponseViewModel> CreateSupportTicketByClientAsync(ClientSupportTicketCreateRequestModel request, Guid userId) => Guarded(nameof(CreateSupportTicketByClientAsync), async () =>
        {
            // Title is dereferenced with ! and Description directly, so a null in either throws
            // and Guarded answers 500.
            var ticket = new SupportTicket
            {
                Id = Guid.NewGuid(),
                Title = request.Title!.Trim(),
                Description = request.Description.Trim(),
                UserType = (byte)UserType.Client,
                AddedById = userId,
                TicketStatus = (byte)SupportTicketStatus.Pending,
                Status = (byte)Status.Active,
                ViewByAdmin = false,
                CreatedBy = userId,
                CreatedOn = DateTime.UtcNow
            };
            _context.SupportTickets.Add(ticket);
            // Saved before the notifications are sent, so the ticket stays stored even if a later
            // notification call throws and the response is 500.
            await _context.SaveChangesAsync();

            // Each active administrator gets one notification pointing at this ticket; when there
            // are no active administrators, none is sent.
            foreach (var adminId in await _context.AdminUsers.Where(a => a.Status == (byte)Status.Active).Select(a => a.Id).ToListAsync())
            {
                await _notificationRepository.AddNotification(new NotificationRequest
                {
                    UserId = adminId,
                    Title = NotificationMessageResources.NewSupportTicket,
                    Message = NotificationMessageResources.NewSupportTicketText,
                    NotificationType = (byte)NotificationType.Normal,
                    CreatedBy = userId,
                    ModuleId = ticket.Id,
                    ScreenNavigation = "support-tickets"
                });
            }
            // The new id goes back inside an anonymous object under the name TicketId.
            return new ResponseViewModel { Data = new { TicketId = ticket.Id }, Message = string.Format(CommonResources.AddedSuccessfully, "Support ticket") };
        });

        public Task<ResponseViewModel> EditSupportTicketByClientAsync(ClientSupportTicketDetailViewModel request, Guid userId) => Guarded(nameof(EditSupportTicketByClientAsync), async () =>
        {
            var ticket = await Tickets.FirstOrDefaultAsync(t => t.Id == request.TicketId && t.AddedById == userId);
            if (ticket == null)
                return NotFound();
            // A null field keeps the stored value; an empty or whitespace one is trimmed and
            // stored as an empty string.
            ticket.Title = request.Title?.Trim() ?? ticket.Title;
            ticket.Description = request.Description?.Trim() ?? ticket.Description;
            ticket.UpdatedBy = userId;
            ticket.UpdatedOn = DateTime.UtcNow;
            await _context.SaveChangesAsync();
            return new ResponseViewModel { Message = string.Format(CommonResources.UpdatedSuccessfully, "Support ticket") };
        });

        /// <summary>
        /// The owner check lives in the query passed to Delete, so the shared delete only acts on
        /// rows that query can reach.
        /// </summary>
        public Task<ResponseViewModel> DeleteSupportTicketByClientAsync(Guid ticketId, Guid userId) =>
            Delete(Tickets.Where(t => t.Id == ticketId && t.AddedById == userId), userId);

        /// <summary>
        /// Administrators may delete any ticket that is not already deleted.
        /// </summary>
        public Task<ResponseViewModel> DeleteAdminSupportTicketAsync(Guid ticketId, Guid userId) =>
            Delete(Tickets.Where(t => t.Id == ticketId), userId);

        /// <summary>
        /// The row stays with Status Delete. Tickets then hides it, so deleting the same id a
        /// second time answers 404. Both delete paths log under the name Delete.
        /// </summary>
        private Task<ResponseViewModel> Delete(IQueryable<SupportTicket> tickets, Guid userId) => Guarded(nameof(Delete), async () =>
        {
            var ticket = await tickets.FirstOrDefaultAsync();
            if (ticket == null)
                return NotFound();
            ticket.Status = (byte)Status.Delete;
            ticket.UpdatedBy = userId;
            ticket.UpdatedOn = DateTime.UtcNow;
            await _context.SaveChangesAsync();
            return new ResponseViewModel { Message = string.Format(CommonResources.deletedSuccessfully, "Support ticket") };
        });

        /// <summary>
        /// Reads the admin grid through sp_GetAllSupportTicketsForAdmin instead of the context. It
        /// handles its own errors without Guarded, and any failure is answered with 500.
        /// </summary>
        public async Task<ResponseViewModel> GetAllTicketsForAdminAsync(GridRequestFilterModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                // Filters is a WHERE fragment for the SupportTicket module; sortOrder is the
                // member followed by its direction, or empty when the request has no sort.
                var (filters, sortOrder) = GridQuery.For(request, ModuleType.SupportTicket);
                SqlParameter[] parameters =
                {
                    new SqlParameter("@PageNumber", request.KendoDataSourceRequest.Page),
                    new SqlParameter("@PageSize", request.KendoDataSourceRequest.PageSize),
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@Filters", filters),
                    new SqlParameter("@SortOrder", sortOrder),
                };
                // The procedure must return two result sets: the page rows first, then a row whose
                // first cell is the total count.
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetAllSupportTicketsForAdmin", CommandType.StoredProcedure, parameters, ConnectionString);
                response.Data = new AdminSupportTicketDataModel
                {
                    Tickets = GlobalCode.ConvertToList<AdminSupportTicketViewModel>(dataSet.Tables[0]),
                    Total = Convert.ToInt32(dataSet.Tables[1].Rows[0][0])
                };
                response.Message = string.Format(CommonResources.retrievedsuccessfully, "Support tickets");
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// The ticket with its documents; reading it marks it seen by the administrators.
        /// </summary>
        public Task<ResponseViewModel> GetAdminTicketByIdAsync(Guid ticketId) => Guarded(nameof(GetAdminTicketByIdAsync), async () =>
        {
            // The seen flag is saved before the data is read back, so it stays set even if a later
            // step fails.
            var ticket = await Tickets.FirstOrDefaultAsync(t => t.Id == ticketId);
            if (ticket == null)
                return NotFound();
            ticket.ViewByAdmin = true;
            await _context.SaveChangesAsync();
            // The ticket is read again through ClientTickets to get its documents and URLs. First
            // is used because the lookup above already found the ticket.
            return new ResponseViewModel
            {
                Data = (await ClientTickets(Tickets.Where(t => t.Id == ticketId))).First(),
                Message = string.Format(CommonResources.retrievedsuccessfully, "Support ticket")
            };
        });

        /// <summary>
        /// Resolves or rejects the ticket with the administrator's comment and tells its owner.
        /// </summary>
        public Task<ResponseViewModel> UpdateAdminSupportTicketAsync(AdminSupportTicketUpdateRequestModel request, Guid userId) => Guarded(nameof(UpdateAdminSupportTicketAsync), async () =>
        {
            var ticket = await Tickets.FirstOrDefaultAsync(t => t.Id == request.TicketId);
            if (ticket == null)
                return NotFound();
            // request.Status becomes the ticket's status, and after saving, that status's enum
            // description goes into the owner's notification text.
            ticket.TicketStatus = request.Status;
            // A blank comment leaves the existing AdminComment in place;
            // EditAdminSupportTicketCommentAsync is the path that always overwrites it.
            if (!string.IsNullOrWhiteSpace(request.AdminComments))
                ticket.AdminComment = request.AdminComments;
            // An administrator acting on the ticket also counts as having seen it.
            ticket.ViewByAdmin = true;
            ticket.UpdatedBy = userId;
            ticket.UpdatedOn = DateTime.UtcNow;
            await _context.SaveChangesAsync();

            // The owner is found through AddedById. This runs after saving, so the status change
            // stays even if the notification throws.
            await _notificationRepository.AddNotification(new NotificationRequest
            {
                UserId = ticket.AddedById,
                Title = NotificationMessageResources.SupportTicketStatusUpdate,
                Message = string.Format(NotificationMessageResources.Supportticketstatusupdated, GlobalCode.GetEnumDescription<SupportTicketStatus>(request.Status)),
                NotificationType = (byte)NotificationType.Normal,
                CreatedBy = userId,
                ModuleId = ticket.Id,
                ScreenNavigation = "support-tickets"
            });
            return new ResponseViewModel { Message = string.Format(CommonResources.StatusUpdatedSuccessfully, "Support ticket") };
        });

        public Task<ResponseViewModel> EditAdminSupportTicketCommentAsync(AdminSupportTicketEditCommentRequestModel request, Guid userId) => Guarded(nameof(EditAdminSupportTicketCommentAsync), async () =>
        {
            var ticket = await Tickets.FirstOrDefaultAsync(t => t.Id == request.TicketId);
            if (ticket == null)
                return NotFound();
            // Stored exactly as given, so a null or empty comment replaces the old one.
            ticket.AdminComment = request.AdminComments;
            ticket.UpdatedBy = userId;
            ticket.UpdatedOn = DateTime.UtcNow;
            await _context.SaveChangesAsync();
            return new ResponseViewModel { Message = string.Format(CommonResources.UpdatedSuccessfully, "Support ticket") };
        });
    }
}
