/*
 * Routes admin role management to the injected role repository: role list, full menu list, lookup,
 * add, update and delete. Roles are keyed by int here, while users in the other services are keyed
 * by Guid. The delete call takes the acting user's Guid as UpdatedBy. None of these methods
 * awaits; each one returns the repository's task directly.
 */
using Quadanix.Interface.Repository.AdminManageRoleRepository;
using Quadanix.Interface.Services.AdminManageRoleService;
using Quadanix.Library.ViewModels.AdminManageRole;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using System;
using System.Threading.Tasks;

namespace Quadanix.Service.AdminManageRoleService
{
    public class AdminManageRoleService : IAdminManageRoleService
    {
        private readonly IAdminManageRoleRepository _adminManageRoleRepository;

        public AdminManageRoleService(IAdminManageRoleRepository adminManageRoleRepository)
        {
            _adminManageRoleRepository = adminManageRoleRepository;
        }

        #region ADMIN ROLE

        //List
        public Task<ResponseViewModel> GetAllAdminRoleAsync(GridRequestFilterModel request)
        {
            // Because the task is returned without async, an exception thrown synchronously inside
            // the repository call reaches the caller at once instead of being stored in a faulted
            // task.
            return _adminManageRoleRepository.GetAllAdminRoleAsync(request);
        }

        //List All Menu
        public Task<ResponseViewModel> GetAllAdminMenuAsync()
        {
            // Takes no filter model, so no paging or search of menus can be requested through this
            // call.
            return _adminManageRoleRepository.GetAllAdminMenuAsync();
        }

        //View
        public Task<ResponseViewModel> GetAdminRoleByIdAsync(int Id)
        {
            return _adminManageRoleRepository.GetAdminRoleByIdAsync(Id);
        }

        //Add
        public Task<ResponseViewModel> AddAdminRoleAsync(AddAdminRoleModel model)
        {
            return _adminManageRoleRepository.AddAdminRoleAsync(model);
        }

        //Update
        public Task<ResponseViewModel> UpdateAdminRoleAsync(UpdateAdminRoleModel model)
        {
            return _adminManageRoleRepository.UpdateAdminRoleAsync(model);
        }

        //Delete
        public Task<ResponseViewModel> DeleteAdminRoleAsync(int Id, Guid UpdatedBy)
        {
            return _adminManageRoleRepository.DeleteAdminRoleAsync(Id, UpdatedBy);
        }
        #endregion 
    }
}
