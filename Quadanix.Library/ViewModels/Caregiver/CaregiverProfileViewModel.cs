/*
 * Caregiver's own profile view built on CaregiverProfileBaseViewModel, adding identity, scheduling
 * for both independent and associated work, photo path and name, and a state lookup list.
 * Associated agencies appear as one combined string, AssociatedAgencyNames, not a list of records.
 */
using Quadanix.Library.ViewModels.Client;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverProfileViewModel: CaregiverProfileBaseViewModel
    {
        public string? UniqueId { get; set; } = null;
        public string? Email { get; set; } = null;
        public byte? IndependentScheduleType { get; set; } = null;
        public byte? AssociatedScheduleType { get; set; } = null;
        /// <summary>
        /// Spelled Perweek here but PerWeek in AdminCaregiverDetailViewModel; code matching by name
        /// must use each exact spelling.
        /// </summary>
        public int? IndependentHoursAvailablePerweek { get; set; } = null;
        public int? AssociatedHoursAvailablePerweek { get; set; } = null;
        public string? AssociatedAgencyNames { get; set; } = null;
        public bool? IsIndependentCaregiver { get; set; } = null;
        public bool? IsAssociatedCaregiver { get; set; } = null;
        public List<UserAvailabilityListModel> IndependentAvailabilityList { get; set; } = new List<UserAvailabilityListModel>();
        public List<UserAvailabilityListModel> AssociatedAvailabilityList { get; set; } = new List<UserAvailabilityListModel>();
        public string? ProfilePhotoPath { get; set; } = null;
        public string? ProfilePhotoName { get; set; } = null;
        /// <summary>
        /// Starts empty and is filled with name-id pairs for the state selector.
        /// </summary>
        public List<Common.MasterStatusModel.NameIdModel> StateList { get; set; } = new List<Common.MasterStatusModel.NameIdModel>();
    }
}
