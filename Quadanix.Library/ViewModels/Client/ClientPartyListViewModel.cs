/*
 * Wraps a list of client parties that stays null until assigned.
 */
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Client
{
    public class ClientPartyListViewModel
    {
        public List<ClientPartyViewModel> ClientPartyList { get; set; }
    }
}
