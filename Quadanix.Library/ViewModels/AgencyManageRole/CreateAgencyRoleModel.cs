/*
 * Holds the agency role input data, like the admin role classes but with AgencyRolePermissionDto
 * items: a base class of name, description and permissions, plus three subclasses that add only
 * ids.
 */
namespace Quadanix.Library.ViewModels.AgencyManageRole
{
    public class CreateAgencyRoleModel {
        public string RoleName { get; set; }
        public string Description { get; set; }
        public List<AgencyRolePermissionDto> Permissions { get; set; }

    }

    public class ModifyAgencyRoleModel: CreateAgencyRoleModel {
        public int RoleId { get; set; }
    }

    public class AddAgencyRoleModel: CreateAgencyRoleModel {
        /// <summary>
        /// Only the add class carries AgencyId, and the update class has none.
        /// </summary>
        public Guid AgencyId { get; set; }
        public Guid CreatedBy { get; set; }
    }
    public class UpdateAgencyRoleModel: CreateAgencyRoleModel {
        public int Id { get; set; }
        public Guid UpdatedBy { get; set; }
    }
}
