/*
 * Favorite caregivers for a client plus Total; the list starts null, not empty.
 */
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class ClientFavoriteCaregiverDataModel
    {
        public List<ClientFavoriteCaregiverViewModel> CaregiverList { get; set; } = null;
        public int Total { get; set; } = 0;
    }
}
