namespace Quadanix.Library.ViewModels.AgencyUser
{
    /// <summary>
    /// Row model of sp_GetAllAgencyUserList.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class AgencyUserListModel
    {
    }
}
