/*
 * Declares support ticket operations from two sides. Clients create, edit, view, list and delete
 * tickets, and admins list, view, update, comment on and delete them. Every client-side member
 * takes a user Guid.
 */
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.SupportTickets;

namespace Quadanix.Interface.Repository.SupportTicketRepository
{
    public interface ISupportTicketRepository
    {
        Task<ResponseViewModel> CreateSupportTicketByClientAsync(ClientSupportTicketCreateRequestModel request, Guid userId);
        Task<ResponseViewModel> DeleteAdminSupportTicketAsync(Guid ticketId, Guid userId);
        Task<ResponseViewModel> DeleteSupportTicketByClientAsync(Guid ticketId, Guid userId);
        Task<ResponseViewModel> EditAdminSupportTicketCommentAsync(AdminSupportTicketEditCommentRequestModel request, Guid userId);
        Task<ResponseViewModel> EditSupportTicketByClientAsync(ClientSupportTicketDetailViewModel request, Guid userId);
        /// <summary>
        /// The admin lookup takes only the ticket Guid, whereas the client lookup also needs the
        /// user Guid.
        /// </summary>
        Task<ResponseViewModel> GetAdminTicketByIdAsync(Guid ticketId);
        Task<ResponseViewModel> GetAllTicketsForAdminAsync(GridRequestFilterModel request);
        Task<ResponseViewModel> GetSupportTicketByIdForClientAsync(Guid ticketId, Guid userId);
        /// <summary>
        /// Client listing uses DataSourceRequestModel while the admin list uses
        /// GridRequestFilterModel, so the two lists take different request shapes.
        /// </summary>
        Task<ResponseViewModel> GetSupportTicketsListForClientAsync(DataSourceRequestModel request, Guid userId);
        Task<ResponseViewModel> UpdateAdminSupportTicketAsync(AdminSupportTicketUpdateRequestModel request, Guid userId);
    }
}
