/*
 * Holds one caregiver's profile, address, professional, photo, status, resume and scheduling
 * fields as a single flat record.
 */
namespace Quadanix.Library.ViewModels.AgencyViewCaregiver
{
    public class CaregiverDetailModel
    {
        public Guid CaregiverId { get; set; }

        public string FirstName { get; set; }

        /// <summary>
        /// UniqueId is a string kept separate from the CaregiverId Guid.
        /// </summary>
        public string UniqueId { get; set; }

        public string? MiddleName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string? Bio { get; set; }

        /// <summary>
        /// Dob is held as a nullable string, not a DateTime, so no date parsing happens in this
        /// model.
        /// </summary>
        public string? Dob { get; set; }

        public byte Gender { get; set; }

        public string? ContactNumber { get; set; }

        public string? AlternateContact { get; set; }

        // Address Info
        public string? StreetAddress { get; set; }

        public string? City { get; set; }

        /// <summary>
        /// Each location is carried as a non-nullable int id plus a name string. StateId and
        /// CountryId are 0 until set.
        /// </summary>
        public int StateId { get; set; }

        public string StateName { get; set; }

        public string? PostalCode { get; set; }

        public int CountryId { get; set; }

        public string CountryName { get; set; }

        // Professional Info
        public string? Experience { get; set; }

        public string? Expertise { get; set; }

        // Profile Photo
        public string? ProfilePhoto { get; set; }

        public string? ProfilePhotoPath { get; set; }

        // status/approvalstatus
        public byte? ApprovalStatus { get; set; }

        public string? ApprovalReason { get; set; }

        /// <summary>
        /// AgencyStatus is a nullable byte like ApprovalStatus, and each carries its own reason
        /// string.
        /// </summary>
        public byte? AgencyStatus { get; set; }

        public string? AgencyStatusReason { get; set; }

        // resume
        public string? ResumeFileName { get; set; }

        public string ResumeUrl { get; set; }

        // Careflexibility
        public bool? IsIndependentCaregiver { get; set; }

        /// <summary>
        /// Independent and associated settings come in parallel nullable pairs (flags, schedule
        /// types, weekly hours), so either side can stay null on its own.
        /// </summary>
        public bool? IsAssociatedCaregiver { get; set; }

        public string? AgeGroups { get; set; }

        public byte? IndependentScheduleType { get; set; }

        public byte? AssociatedScheduleType { get; set; }

        /// <summary>
        /// Weekly hours are nullable ints, so an unset value is null and stays distinct from 0.
        /// </summary>
        public int? AssociatedHoursAvailablePerWeek { get; set; }

        public int? IndependentHoursAvailablePerWeek { get; set; }
    }
}
