/*
 * Admin-facing detail record for one caregiver, with a companion document row type. It gathers
 * personal and contact fields, independent and agency-associated scheduling, hourly rate, resume
 * and photo data, and linked agencies and documents into one flat shape. Independent and
 * associated availability are kept as two separate lists, each with its own schedule type and
 * weekly hours.
 */
using Quadanix.Library.ViewModels.Client;
using System;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class AdminCaregiverDetailViewModel
    {
        public Guid Id { get; set; }
        public string? FirstName { get; set; } = null;
        public string? MiddleName { get; set; } = null;
        public string? LastName { get; set; } = null;
        public string? UniqueId { get; set; } = null;
        public string? Phone { get; set; } = null;
        public string? Email { get; set; } = null;
        public string? Bio { get; set; } = null;
        /// <summary>
        /// Date of birth is held as a string, so its format is whatever the producer writes;
        /// nothing here parses it.
        /// </summary>
        public string? DOB { get; set; } = null;
        /// <summary>
        /// Non-nullable, so an unset gender reads as 0 rather than null.
        /// </summary>
        public byte Gender { get; set; } = 0;
        public string? AlternatePhone { get; set; } = null;
        public string? Address { get; set; } = null;
        public string? City { get; set; } = null;
        /// <summary>
        /// Defaults to 0 rather than null, so 0 stands for no state or country chosen unless the
        /// producer sets one.
        /// </summary>
        public int StateId { get; set; } = 0;
        public int CountryId { get; set; } = 0;
        public string? PostalCode { get; set; } = null;
        public string? Experience { get; set; } = null;
        public string? Expertise { get; set; } = null;
        public string? AssociatedAgency { get; set; } = null;
        public string? AgeGroups { get; set; } = null;
        /// <summary>
        /// Schedule type and weekly hours exist once for independent work and once for
        /// agency-associated work; all four stay null when that side is not filled.
        /// </summary>
        public byte? IndependentScheduleType { get; set; } = null;
        public byte? AssociatedScheduleType { get; set; } = null;
        public int? AssociatedHoursAvailablePerWeek { get; set; } = null;
        public int? IndependentHoursAvailablePerWeek { get; set; } = null;
        public string? ResumeFileName { get; set; } = null;
        public string? ResumeUrl { get; set; } = null;
        public List<AssociatedAgencyList> AssociatedAgencyLists { get; set; } = new List<AssociatedAgencyList>();
        /// <summary>
        /// Unlike the other lists here, this one has no initializer and is null until assigned.
        /// </summary>
        public List<CaregiverDocumentModel> DocumentList { get; set; }
        public List<UserAvailabilityListModel> IndependentAvailabilityList { get; set; } = new List<UserAvailabilityListModel>();
        public List<UserAvailabilityListModel> AssociatedAvailabilityList { get; set; } = new List<UserAvailabilityListModel>();
        public string? ProfilePhoto { get; set; } = null;
        public string? ProfilePhotoUrl { get; set; } = null;
        public bool? IsIndependentCaregiver { get; set; } = null;
        public bool? IsAssociatedCaregiver { get; set; } = null;
        public decimal? HourlyRate { get; set; } = null;
    }

    /// <summary>
    /// One uploaded document in the admin detail view; its string members have no initializers and
    /// start as null.
    /// </summary>
    public class CaregiverDocumentModel
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string DocPath { get; set; }
        public string DocType { get; set; }
        public string DocumentName { get; set; }
        public DateTime UploadedDate { get; set; }
        public string Uploadedby { get; set; }

    }
}
