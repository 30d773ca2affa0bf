/*
 * Pairs a total with agency rows. AgencyList starts empty, not null, and Total is set separately
 * from the list's count.
 */
namespace Quadanix.Library.ViewModels.Agency
{
    public class AdminAgencyDataModel
    {
        public int Total { get; set; }

        public List<AdminAgencyListModel> AgencyList { get; set; } = new List<AdminAgencyListModel>();
    }
}
