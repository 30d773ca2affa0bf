/*
 * Records one document for a caregiver: a required title, type byte and path string, plus an
 * optional status and audit stamps.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CaregiversDocument
{
    public Guid Id { get; set; }

    public Guid CaregiverId { get; set; }

    public string Title { get; set; } = null!;

    public byte DocType { get; set; }

    public string DocPath { get; set; } = null!;

    public byte? Status { get; set; }

    public Guid? CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    /// <summary>
    /// Nullable free text kept beside DocType.
    /// </summary>
    public string? OtherDocTypeNote { get; set; }

    public virtual Caregiver Caregiver { get; set; } = null!;
}
