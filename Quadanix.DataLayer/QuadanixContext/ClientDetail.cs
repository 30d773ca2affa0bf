/*
 * Holds a client's profile linked to Client through ClientId. Client exposes these rows as a
 * collection, so this type alone doesn't limit a client to one row. Contact, address, location and
 * care notes are byte arrays, Age, Latitude and Longitude among them, while StateId and CountryId
 * are nullable ints matching the State and Country links.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class ClientDetail
{
    public Guid Id { get; set; }

    public Guid ClientId { get; set; }

    public byte? Gender { get; set; }

    public byte[] Phone { get; set; }

    public byte[] AlternatePhone { get; set; }

    public byte[] Age { get; set; }

    public byte[] Address { get; set; }

    public byte[] City { get; set; }
    
    public byte[] PostalCode { get; set; }

    public int? StateId { get; set; }

    public int? CountryId { get; set; }

    public byte[] ProfilePhotoPath { get; set; }

    public byte? CommunicationStyle { get; set; }

    public byte[] Preferredlanguage { get; set; }

    public byte[] PetsDetails { get; set; }

    public byte[] Allergies { get; set; }

    public byte[] SensitiveTriggers { get; set; }

    public byte[] AdditionalDetails { get; set; }

    /// <summary>
    /// The independent and associated flags each have their own schedule type and weekly hours, so
    /// both sets can be filled at the same time.
    /// </summary>
    public bool? IsIndependentClient { get; set; }

    public bool? IsAssociatedClient { get; set; }

    public byte? IndependentScheduleType { get; set; }

    public int? IndependentHoursAvailablePerWeek { get; set; }

    public bool? IsAgreeTc { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public byte[] Latitude { get; set; }

    public byte[] Longitude { get; set; }

    public byte[] OtherCommunicationNote { get; set; }

    public bool IsLookingForCaregvier { get; set; }

    public int? AssociatedHoursAvailablePerWeek { get; set; }

    public byte? AssociatedScheduleType { get; set; }

    public virtual Client Client { get; set; }

    public virtual Country Country { get; set; }

    public virtual State State { get; set; }
}
