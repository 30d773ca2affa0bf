/*
 * Admin role management: add and update take whole models, while fetch and delete take the role's
 * int id, matching AdminRole.Id, unlike the Guid keys of users. The grid list takes a filter
 * model. The menu listing supplies the menus that permission rows point to.
 */
using Quadanix.Library.ViewModels.AdminManageRole;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Interface.Repository.AdminManageRoleRepository
{
    public interface IAdminManageRoleRepository
    {
        Task<ResponseViewModel> AddAdminRoleAsync(Library.ViewModels.AdminManageRole.AddAdminRoleModel model);
        Task<ResponseViewModel> DeleteAdminRoleAsync(int Id, Guid UpdatedBy);
        Task<ResponseViewModel> GetAdminRoleByIdAsync(int id);
        Task<ResponseViewModel> GetAllAdminMenuAsync();
        Task<ResponseViewModel> GetAllAdminRoleAsync(Library.ViewModels.Common.CommonSettingsModel.GridRequestFilterModel request);
        Task<ResponseViewModel> UpdateAdminRoleAsync(Library.ViewModels.AdminManageRole.UpdateAdminRoleModel model);
    }
}
