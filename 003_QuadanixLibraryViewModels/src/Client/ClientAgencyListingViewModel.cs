namespace Quadanix.Library.ViewModels.Client
{
    /// <summary>
    /// Row model of sp_GetAllAgencyListingforClient.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class ClientAgencyListingViewModel
    {
    }
}
