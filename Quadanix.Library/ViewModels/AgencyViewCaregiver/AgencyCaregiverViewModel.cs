/*
 * Gathers one caregiver's details with their agencies, availability entries and documents for a
 * single view.
 */
using Quadanix.Library.ViewModels.Caregiver;

namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    public class AgencyCaregiverViewModel
    {
        /// <summary>
        /// CaregiverDetailModel resolves to this namespace's type, because the enclosing namespace
        /// is searched before the file's using directive. It is null until set, while the three
        /// lists start empty.
        /// </summary>
        public CaregiverDetailModel CaregiverDetails { get; set; }

        public List<CaregiverAgencyModel> AgencyList { get; set; } = new List<CaregiverAgencyModel> { };

        public List<UserAvailabilityListModel> AssociatedAvailabilityList { get; set; } = new List<UserAvailabilityListModel>();

        public List<CaregiverDocumentModel> DocumentList { get; set; } = new List<CaregiverDocumentModel>();

    }
}
