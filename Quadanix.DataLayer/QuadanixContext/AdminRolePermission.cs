/*
 * Grants one admin role view, add, edit and delete rights on one admin menu. RoleId and MenuId
 * back the Role and Menu navigations.
 */
namespace Quadanix.DataLayer.QuadanixContext;

public class AdminRolePermission
{
    public int Id { get; set; }

    public int RoleId { get; set; }

    public int MenuId { get; set; }

    public bool CanView { get; set; }

    public bool CanAdd { get; set; }

    public bool CanEdit { get; set; }

    public bool CanDelete { get; set; }

    public virtual AdminRole Role { get; set; } = null!;

    public virtual AdminMenu Menu { get; set; } = null!;
}
