namespace Quadanix.Library.ViewModels.Caregiver
{
    /// <summary>
    /// Row model of sp_GetFavoriteClients.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class CaregiverFavoriteClientViewModel
    {
    }
}
