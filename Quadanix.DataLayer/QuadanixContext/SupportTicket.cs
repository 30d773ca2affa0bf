/*
 * Records a support ticket raised by AddedById under a UserType code, with an admin comment, the
 * ViewByAdmin flag, audit stamps and the attached SupportTicketDocument rows.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class SupportTicket
{
    public Guid Id { get; set; }

    public string Title { get; set; } = null!;

    public string Description { get; set; } = null!;

    public byte UserType { get; set; }

    public Guid AddedById { get; set; }

    public string? AdminComment { get; set; }

    public byte TicketStatus { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    /// <summary>
    /// Status is a separate byte from TicketStatus, and the two are stored as distinct fields.
    /// </summary>
    public byte Status { get; set; }

    public bool ViewByAdmin { get; set; }

    public virtual ICollection<SupportTicketDocument> SupportTicketDocuments { get; set; } = new List<SupportTicketDocument>();
}
