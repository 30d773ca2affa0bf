/*
 * Describes a role to create for an agency: its name, description, permission entries and creator.
 */
namespace Quadanix.Library.ViewModels.AgencyManageRole
{
    public class AgencyManageRoleViewModel
    {
        public Guid AgencyId { get; set; }

        public string RoleName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Permissions has no initializer, so it is null until assigned.
        /// </summary>
        public List<AgencyRolePermissionModel> Permissions { get; set; }

        public Guid CreatedBy { get; set; }
    }
}
