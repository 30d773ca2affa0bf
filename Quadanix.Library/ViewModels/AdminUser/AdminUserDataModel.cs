/*
 * Pairs a Total count with a user list that starts empty, not null.
 */
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.AdminUser
{
    public class AdminUserDataModel
    {
        public int Total { get; set; }
        public List<AdminUserListModel> AdminUserList { get; set; } = new List<AdminUserListModel>();
    }
}
