/*
 * Admin role row with a name, an optional description, a status byte, a system flag and audit
 * columns. Its navigations reach the per-menu permission rows and the admin users holding the
 * role. Both collections start empty, never null.
 */
namespace Quadanix.DataLayer.QuadanixContext;

public class AdminRole
{
    public int Id { get; set; }

    public string RoleName { get; set; } = null!;

    public string? Description { get; set; }

    public byte Status { get; set; }

    public bool IsSystemRole { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public virtual ICollection<AdminRolePermission> AdminRolePermissions { get; set; } = new List<AdminRolePermission>();

    public virtual ICollection<AdminUser> AdminUsers { get; set; } = new List<AdminUser>();
}
