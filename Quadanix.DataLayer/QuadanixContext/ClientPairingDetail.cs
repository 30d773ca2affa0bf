/*
 * Pairs one caregiver with one client under a required byte status code.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class ClientPairingDetail
{
    public Guid Id { get; set; }

    public Guid CaregiverId { get; set; }

    public Guid ClientId { get; set; }

    public byte PairingStauts { get; set; }

    public DateTime? CreatedOn { get; set; }

    public Guid? CreatedBy { get; set; }

    public Guid? UpdatedBy { get; set; }

    /// <summary>
    /// Not nullable, so a new instance holds DateTime.MinValue until it is set, even while
    /// UpdatedBy is null.
    /// </summary>
    public DateTime UpdatedOn { get; set; }

    public virtual Caregiver Caregiver { get; set; }

    public virtual Client Client { get; set; }
}
