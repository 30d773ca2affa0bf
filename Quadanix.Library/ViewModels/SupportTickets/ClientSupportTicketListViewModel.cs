/*
 * Client versions of the ticket shapes. A detail view adds a ticket id to the create-request
 * fields it inherits. There are also list items with status, comment and files, name-and-URL file
 * entries, and a wrapper whose ticket list starts empty.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.SupportTickets
{
    public class ClientSupportTicketDetailViewModel : ClientSupportTicketCreateRequestModel
    {
        public Guid TicketId { get; set; }
    }
    public class ClientSupportTicketListViewModel
    {
        public Guid TicketId { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }
        public byte TicketStatus { get; set; }
        public string? FileNames { get; set; }
        /// <summary>
        /// Unlike Tickets in the wrapper, this list is not initialized and stays null until set.
        /// </summary>
        public List<ClientFileDetailModel> FileDetails { get; set; }

        public string? AdminComment { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    public class ClientFileDetailModel
    {
        public string? FileName { get; set; }
        public string? FileUrl { get; set; }
    }

    public class ClientSupportTicketDataModel
    {
        public int Total { get; set; }
        public List<ClientSupportTicketListViewModel> Tickets { get; set; } = new List<ClientSupportTicketListViewModel>();
    }
   
}
