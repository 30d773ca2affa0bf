/*
 * Carries a list of admin caregiver rows beside a separate Total count; the list starts as null
 * rather than empty, so callers must set it before iterating.
 */
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class AdminCaregiverDataModel
    {
        public List<AdminCaregiverViewModel> CaregiverList { get; set; } = null;
        public int Total { get; set; } = 0;
    }
}
