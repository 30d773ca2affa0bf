/*
 * Holds the admin role input data: a base class with name, description and permissions, and three
 * subclasses that each add only role or user ids. Permissions has no default, so it stays null
 * unless supplied.
 */
namespace Quadanix.Library.ViewModels.AdminManageRole
{
    public class CreateAdminRoleModel {
        public string RoleName { get; set; }
        public string Description { get; set; }
        public List<RolePermissionDto> Permissions { get; set; }

    }

    public class ModifyAdminRoleModel: CreateAdminRoleModel {
        public int RoleId { get; set; }
    }

    public class AddAdminRoleModel: CreateAdminRoleModel {
        public Guid CreatedBy { get; set; }
    }
    public class UpdateAdminRoleModel: CreateAdminRoleModel {
        public int Id { get; set; }
        public Guid UpdatedBy { get; set; }
    }
}
