/*
 * Links a caregiver-agency record's Guid to the agency's Guid and name.
 */
namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    public class CaregiverAgencyModel
    {
        public Guid CaregiverAgencyId { get; set; }

        public Guid AgencyId { get; set; }

        public string AgencyName { get; set; }

    }
}
