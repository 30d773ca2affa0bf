namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    /// <summary>
    /// Row model of sp_GetCaregiverByUniqueId.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class CaregiverBasicInfoViewModel
    {
    }
}
