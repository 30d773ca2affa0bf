/*
 * Defines client profile data in three layers. A base class holds personal, location, care and
 * preference fields. A view model adds email, schedule types, weekly hours, agency names, photo,
 * availability lists and a state list. An update model adds nothing, so updates carry only the
 * base fields while reads get the extra ones on top.
 */
using Quadanix.Library.ViewModels.Common;
using System;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Client
{
    public class ClientProfileBaseViewModel
    {
        public Guid Id { get; set; }
        public string? FirstName { get; set; }
        public string? MiddleName { get; set; }
        public string? LastName { get; set; }
        public byte? Gender { get; set; }
        public string? Phone { get; set; }
        public string? AlternatePhone { get; set; }
        public string? Address { get; set; }
        /// <summary>
        /// The coordinates use decimal rather than double, so stored values keep their exact
        /// decimal digits.
        /// </summary>
        public decimal? latitude { get; set; }
        public decimal? longitude { get; set; }
        public int? CountryId { get; set; }
        public int? StateId { get; set; }
        public string? City { get; set; }
        public string? PostalCode { get; set; }
        public string? Preferredlanguage { get; set; }
        public string? PetsDetails { get; set; }
        public int? Age { get; set; }
        public bool? IsIndependentClient { get; set; }
        public bool? IsAssociatedClient { get; set; }
        public byte? CommunicationStyle { get; set; }
        public string? OtherCommunicationNote { get; set; }
        public string? Allergies { get; set; }
        public string? SensitiveTriggers { get; set; }
        public string? AdditionalDetails { get; set; }
        public bool? IsAgreeTc { get; set; }
        /// <summary>
        /// EquipmentId holds byte codes, and any free text goes in OtherEquipmentNote.
        /// </summary>
        public List<byte>? EquipmentId { get; set; }
        public string? OtherEquipmentNote { get; set; }
        public List<string>? DefineGoals { get; set; }
    }
	public class ClientProfileViewModel : ClientProfileBaseViewModel
    {        
        public string? UniqueId { get; set; }
        public string? Email { get; set; }
        public byte? IndependentScheduleType { get; set; }
        public byte? AssociatedScheduleType { get; set; }
        public int? IndependentHoursAvailablePerweek { get; set; }
        public int? AssociatedHoursAvailablePerweek { get; set; }
        public string? AssociatedAgencyNames { get; set; }
        public string? ProfilePhotoPath { get; set; }
        public string? ProfilePhotoName { get; set; }
        /// <summary>
        /// Both availability lists start empty, so a profile with no availability reads as an empty
        /// list, not null.
        /// </summary>
        public List<ClientAvailabilityListModel> IndependentAvailabilityList { get; set; } = new List<ClientAvailabilityListModel>();
        public List<ClientAvailabilityListModel> AssociatedAvailabilityList { get; set; } = new List<ClientAvailabilityListModel>();
        public bool IsLookingForCaregvier { get; set; } = false;
        #region common
        public List<MasterStatusModel.NameIdModel> StateList { get; set; } = new List<MasterStatusModel.NameIdModel>();
        #endregion common
    }
    /// <summary>
    /// Inherits every base field and declares none of its own, so an update accepts exactly the
    /// base profile fields.
    /// </summary>
    public class ClientProfileUpdateViewModel : ClientProfileBaseViewModel
    {

    }
}
