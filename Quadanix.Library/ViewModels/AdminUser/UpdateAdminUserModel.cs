/*
 * Extends UpdateAdminUserViewModel with only the Guid of the updating user.
 */
using System;

namespace Quadanix.Library.ViewModels.AdminUser
{
    public class UpdateAdminUserModel : UpdateAdminUserViewModel
    {
        public Guid UpdatedBy { get; set; }
    }
}
