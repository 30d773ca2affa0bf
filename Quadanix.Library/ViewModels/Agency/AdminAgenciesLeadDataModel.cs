/*
 * Pairs a total count with a list of agency lead rows. The list starts empty rather than null.
 */
namespace Quadanix.Library.ViewModels.Agency
{
    public class AdminAgenciesLeadDataModel
    {
        public int Total { get; set; }

        public List<AdminAgenciesLeadViewModel> AgenciesLeadList { get; set; } = new List<AdminAgenciesLeadViewModel>();
    }
}
