/*
 * Forwards every client and administrator support-ticket call one to one to
 * ISupportTicketRepository and returns its ResponseViewModel unchanged. It adds no checks, so
 * ownership matching, soft deletion and notifications all come from the repository. The members
 * are listed alphabetically, not in the order a ticket moves through them.
 */
using Quadanix.Interface.Repository.SupportTicketRepository;
using Quadanix.Interface.Services.SupportTicketService;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.SupportTickets;

namespace Quadanix.Service.SupportTicketService
{
    /// <summary>
    /// Forwards the clients' and administrators' support-ticket requests.
    /// </summary>
    public class SupportTicketService : ISupportTicketService
    {
        private readonly ISupportTicketRepository _supportTicketRepository;

        public SupportTicketService(ISupportTicketRepository supportTicketRepository)
        {
            _supportTicketRepository = supportTicketRepository;
        }

        public Task<ResponseViewModel> CreateSupportTicketByClientAsync(ClientSupportTicketCreateRequestModel request, Guid userId) => _supportTicketRepository.CreateSupportTicketByClientAsync(request, userId);

        /// <summary>
        /// Unlike DeleteSupportTicketByClientAsync below, the admin delete has no owner check; both
        /// only mark the ticket as deleted.
        /// </summary>
        public Task<ResponseViewModel> DeleteAdminSupportTicketAsync(Guid ticketId, Guid userId) => _supportTicketRepository.DeleteAdminSupportTicketAsync(ticketId, userId);

        public Task<ResponseViewModel> DeleteSupportTicketByClientAsync(Guid ticketId, Guid userId) => _supportTicketRepository.DeleteSupportTicketByClientAsync(ticketId, userId);

        public Task<ResponseViewModel> EditAdminSupportTicketCommentAsync(AdminSupportTicketEditCommentRequestModel request, Guid userId) => _supportTicketRepository.EditAdminSupportTicketCommentAsync(request, userId);

        public Task<ResponseViewModel> EditSupportTicketByClientAsync(ClientSupportTicketDetailViewModel request, Guid userId) => _supportTicketRepository.EditSupportTicketByClientAsync(request, userId);

        /// <summary>
        /// No user id is passed, so reading a ticket here marks it as seen without recording who
        /// read it.
        /// </summary>
        public Task<ResponseViewModel> GetAdminTicketByIdAsync(Guid ticketId) => _supportTicketRepository.GetAdminTicketByIdAsync(ticketId);

        /// <summary>
        /// The grid request goes on whole; the repository turns it into the stored procedure's
        /// filter, sort and page parameters.
        /// </summary>
        public Task<ResponseViewModel> GetAllTicketsForAdminAsync(GridRequestFilterModel request) => _supportTicketRepository.GetAllTicketsForAdminAsync(request);

        public Task<ResponseViewModel> GetSupportTicketByIdForClientAsync(Guid ticketId, Guid userId) => _supportTicketRepository.GetSupportTicketByIdForClientAsync(ticketId, userId);

        /// <summary>
        /// The repository pages with request.Page starting at 1 and request.PageSize, newest
        /// tickets first.
        /// </summary>
        public Task<ResponseViewModel> GetSupportTicketsListForClientAsync(DataSourceRequestModel request, Guid userId) => _supportTicketRepository.GetSupportTicketsListForClientAsync(request, userId);

        public Task<ResponseViewModel> UpdateAdminSupportTicketAsync(AdminSupportTicketUpdateRequestModel request, Guid userId) => _supportTicketRepository.UpdateAdminSupportTicketAsync(request, userId);
    }
}
