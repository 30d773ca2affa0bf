using System;
using System.Collections.Generic;

namespace Quadanix.DataLayer.QuadanixContext;

/// <summary>
/// Describes one admin menu entry: its label and display name, target action and controller, icons,
/// order, status, flags for hiding create, delete and update, and audit stamps.
/// </summary>
public class AdminMenu
{
    public int Id { get; set; }

    public string Menuname { get; set; } = null!;

    public string? Actionname { get; set; }

    public string? Controllername { get; set; }

    /// <summary>
    /// Nullable, so an entry need not name a parent; nothing here checks that a given id matches an
    /// existing menu row.
    /// </summary>
    public int? Parentid { get; set; }

    public int MenuOrder { get; set; }

    public string? Iconpath { get; set; }

    public string? Whiteiconpath { get; set; }

    public byte Status { get; set; }

    public Guid? CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public string DisplayName { get; set; } = null!;

    public bool IsCreateHide { get; set; }

    public bool IsDeleteHide { get; set; }

    public bool IsUpdateHide { get; set; }

    /// <summary>
    /// Starts as an empty list, so permission rows can be added to a new menu without a null check.
    /// </summary>
    public virtual ICollection<AdminRolePermission> AdminRolePermissions { get; set; } = new List<AdminRolePermission>();
}
