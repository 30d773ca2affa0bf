namespace Quadanix.Library.ViewModels.Client
{
    /// <summary>
    /// Row model of SP_SearchClientsForCaregiverWithTimeZone.Tables[1]: property names are the procedure's column names.
    /// </summary>
    public class ClientSearchViewModel
    {
        public int TotalRecordCount { get; set; }
    }
}
