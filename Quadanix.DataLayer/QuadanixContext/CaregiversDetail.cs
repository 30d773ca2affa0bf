/*
 * Holds a caregiver's profile: personal, contact, address and free-text data as byte arrays,
 * optional state and country ids, independent and associated work settings, hourly rate,
 * coordinates and checker invitation fields.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CaregiversDetail
{
    public Guid Id { get; set; }

    public Guid CaregiverId { get; set; }

    public byte[]? Bio { get; set; }

    public byte? Gender { get; set; }

    /// <summary>
    /// A byte array rather than a date type, so it must be converted before any date comparison.
    /// </summary>
    public byte[]? Dob { get; set; }

    public byte[]? Phone { get; set; }

    public byte[]? AlternatePhone { get; set; }

    public byte[]? Address { get; set; }

    public byte[]? City { get; set; }

    public int? StateId { get; set; }

    public int? CountryId { get; set; }

    public byte[]? PostalCode { get; set; }

    public byte[]? Experience { get; set; }

    public byte[]? Expertise { get; set; }

    public byte[]? ProfilePhotoPath { get; set; }

    public byte[]? ResumeFileName { get; set; }

    /// <summary>
    /// Independent and associated settings are kept as parallel nullable fields, each with an
    /// hours-per-week and schedule-type pair, so a caregiver may carry both.
    /// </summary>
    public bool? IsIndependentCaregiver { get; set; }

    public bool? IsAssociatedCaregiver { get; set; }

    public int? IndependentHoursAvailablePerWeek { get; set; }

    public byte? IndependentScheduleType { get; set; }

    public bool IsCheckerVerified { get; set; }

    public Guid? CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    /// <summary>
    /// The coordinates are nullable decimals, so a profile may have no location set.
    /// </summary>
    public decimal? Latitude { get; set; }

    public decimal? Longitude { get; set; }

    public decimal? HourlyRate { get; set; }

    public bool IsProfileOpenToWork { get; set; }

    public int? AssociatedHoursAvailablePerWeek { get; set; }

    public byte? AssociatedScheduleType { get; set; }

    public string? CheckerCandidateId { get; set; }

    public string? CheckerInvitationId { get; set; }

    public DateTime? CheckerInvitationExpiryDate { get; set; }

    public virtual Caregiver Caregiver { get; set; } = null!;
}
