/*
 * Agency shapes used on the caregiver side: a plain list, a detail row that extends
 * AgencyListModel with address, phone and approval fields, and a data wrapper adding Total and an
 * IsRequestIndependent flag.
 */
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverAgencyViewModel
    {
        public List<AgencyListModel> AgencyList { get; set; } = new List<AgencyListModel>();
    }    

    public class CaregiverAgencyDetailModel: AgencyListModel
    {
        public string? Address { get; set; } = null;
        public string? Phone { get; set; } = null;
        /// <summary>
        /// Null while no approval decision is recorded; ApprovalReason likewise stays null.
        /// </summary>
        public int? ApprovalStatus { get; set; } = null;
        public string? ApprovalReason { get; set; } = null;
    }

    public class CaregiverAgencyDataModel
    {
        public int Total { get; set; } = 0;
        public bool IsRequestIndependent { get; set; } = false;
        public List<CaregiverAgencyDetailModel> AgencyList { get; set; } = new List<CaregiverAgencyDetailModel>();
    }
}
