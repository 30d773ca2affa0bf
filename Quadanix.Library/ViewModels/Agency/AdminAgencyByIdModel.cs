/*
 * Groups one agency's details with the caregivers and clients associated with it.
 */
namespace Quadanix.Library.ViewModels.Agency
{
    public class AdminAgencyByIdModel
    {
        public AdminAgencyDetailModel AgencyData { get; set; }

        /// <summary>
        /// Neither list has an initializer, so both stay null until assigned.
        /// </summary>
        public List<AssociatedCaregiverWithAgencyModel> AssociatedCaregiverList { get; set; }

        public List<AssociatedClientWithAgencyModel> AssociatedClientList { get; set; }

    }
}
