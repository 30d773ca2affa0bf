/*
 * Extends AddAdminUserViewModel with only the Guid of the creating user.
 */
using System;

namespace Quadanix.Library.ViewModels.AdminUser
{
    public class AddAdminUserModel : AddAdminUserViewModel
    {
        public Guid CreatedBy { get; set; }
    }
}
