/*
 * Records one file name attached to a support ticket; SupportTicketId holds the key and
 * SupportTicket the linked object, whose SupportTicketDocuments collection gathers these rows.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class SupportTicketDocument
{
    public Guid Id { get; set; }

    public Guid SupportTicketId { get; set; }

    public string FileName { get; set; } = null!;

    public Guid CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public virtual SupportTicket SupportTicket { get; set; } = null!;
}
