/*
 * Holds the data for the admin role screens as classes nested inside AdminManageRoleViewModel, so
 * outside code names them through it, such as AdminManageRoleViewModel.AdminRoleModel. It covers a
 * menu list with read, create, update and delete flags plus hide flags, a role list with a Total
 * count, and a single role with one permission row per menu. Every list property starts as an
 * empty list, so callers can enumerate or add without a null check unless null is assigned.
 */
namespace Quadanix.Library.ViewModels.AdminManageRole;

/// <summary>
/// The outer class has no members of its own and only serves as a container for the nested types.
/// </summary>
public class AdminManageRoleViewModel
{
    /*MENU LIST*/
    public class AdminMenuListModel
    {
        public int MenuId { get; set; }
        public string MenuName { get; set; }
        public string MenuDisplayName { get; set; }
        public int MenuOrder { get; set; }
        public bool IsRead { get; set; }
        public bool IsCreate { get; set; }
        public bool IsUpdate { get; set; }
        public bool IsDelete { get; set; }
        public bool IsCreateHide { get; set; }
        public bool IsUpdateHide { get; set; }
        public bool IsDeleteHide { get; set; }
    }
    public class AdminMenuResponseModel
    {
        public List<AdminMenuListModel> AdminMenuList { get; set; } = new List<AdminMenuListModel>();
    }


    /* ROLE LIST*/
    public class AdminRoleListModel
    {
        public int Id { get; set; }
        public string RoleName { get; set; }
        public string Description { get; set; }
        public byte Status { get; set; }
        public bool IsSystemRole { get; set; }
    }
    public class AdminRoleDataModel
    {
        /// <summary>
        /// Total is set separately from AdminRoleList, so it need not equal the list's Count.
        /// </summary>
        public int Total { get; set; }
        public List<AdminRoleListModel> AdminRoleList { get; set; } = new List<AdminRoleListModel>();
    }

    /* ROLE VIEW MODEL */
    public class AdminRoleModel
    {
        public int Id { get; set; }
        public string RoleName { get; set; }
        public string Description { get; set; }
        public bool IsSystemRole { get; set; }

        public List<AdminMenuRolePermissionModel> PermissionModel { get; set; } = new List<AdminMenuRolePermissionModel>();
    }

    public class AdminMenuRolePermissionModel
    {
        /// <summary>
        /// This permission row's Id is a Guid, while MenuId and the role Id are int.
        /// </summary>
        public Guid Id { get; set; }
        public int MenuId { get; set; }
        /// <summary>
        /// MenuName defaults to an empty string, while MenuDisplayName has no default and starts
        /// null.
        /// </summary>
        public string MenuName { get; set; } = string.Empty;
        public string MenuDisplayName { get; set; }
        public int Order { get; set; }
        public bool CanView { get; set; }
        public bool CanAdd { get; set; }
        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }
        public bool IsCreateHide { get; set; }
        public bool IsUpdateHide { get; set; }
        public bool IsDeleteHide { get; set; }
        /// <summary>
        /// DashboardType is a raw byte with no text form beside it.
        /// </summary>
        public byte DashboardType { get; set; }
    }

}
