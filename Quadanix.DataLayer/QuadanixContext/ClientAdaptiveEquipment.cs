/*
 * Records one equipment entry for a client by a byte id, with free text in OtherEquipmentNote;
 * ClientId is nullable, so the Client link may be empty.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class ClientAdaptiveEquipment
{
    public Guid Id { get; set; }

    public Guid? ClientId { get; set; }

    public byte? EquipmentId { get; set; }

    public Guid? Createdby { get; set; }

    public DateTime? CreatedOn { get; set; }

    public string OtherEquipmentNote { get; set; }

    public virtual Client Client { get; set; }
}
