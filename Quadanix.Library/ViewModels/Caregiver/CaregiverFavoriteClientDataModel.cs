/*
 * Favorite clients for a caregiver plus Total; the list starts null, not empty.
 */
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverFavoriteClientDataModel
    {
        public List<CaregiverFavoriteClientViewModel> ClientList { get; set; } = null;
        public int Total { get; set; } = 0;
    }
}
