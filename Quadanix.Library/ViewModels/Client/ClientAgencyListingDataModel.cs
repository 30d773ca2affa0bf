/*
 * Pairs a total count with a list of agencies for a client. The list starts empty, so callers need
 * no null check.
 */
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Client
{
    public class ClientAgencyListingDataModel
    {
        public int Total { get; set; }
        public List<ClientAgencyListingViewModel> AgencyList { get; set; } = new List<ClientAgencyListingViewModel>();
    }
}
