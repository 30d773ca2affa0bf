/*
 * Records an invitation issued by an agency, tied to AgencyId rather than to a client. It holds
 * the code, an optional expiry and an Email kept as a string, unlike the byte array on Client.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class ClientInvitation
{
    public Guid Id { get; set; }

    public Guid AgencyId { get; set; }

    public string InvitationCode { get; set; }

    public DateTime? ExpirationDate { get; set; }

    public string StatusReason { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }
    
    public byte InvitationStatus { get; set; }

    public string Email { get; set; }

    public virtual Agency Agency { get; set; }
}
