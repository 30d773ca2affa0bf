/*
 * Defines a named role owned by one agency, with an optional description, a status, a system-role
 * flag, and the permission and user rows that use it.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.DataLayer.QuadanixContext;

public class AgencyRole
{
    public int Id { get; set; }

    /// <summary>
    /// A non-nullable Guid, so every role belongs to exactly one agency, reached through the Agency
    /// navigation.
    /// </summary>
    public Guid AgencyId { get; set; }

    public string RoleName { get; set; } = null!;

    public string? Description { get; set; }

    public byte? Status { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public bool IsSystemRole { get; set; }

    public virtual Agency Agency { get; set; } = null!;

    public virtual ICollection<AgencyRolePermission> AgencyRolePermissions { get; set; } = new List<AgencyRolePermission>();

    public virtual ICollection<AgencyUser> AgencyUsers { get; set; } = new List<AgencyUser>();
}
