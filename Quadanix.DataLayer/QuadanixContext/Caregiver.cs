/*
 * Models a caregiver account: identity and contact fields stored as byte arrays, a password
 * string, an email-verified flag, status and audit stamps. It also holds collections of the rows
 * that refer back to a caregiver, such as details, documents, availability, invitations, agency
 * links, favourites, pairings and meetings.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.DataLayer.QuadanixContext;

public class Caregiver
{
    public Guid Id { get; set; }

    /// <summary>
    /// UniqueId and the name and email fields are byte arrays, not strings, so any comparison or
    /// search on them needs byte-level handling by the caller.
    /// </summary>
    public byte[]? UniqueId { get; set; }

    public byte[]? FirstName { get; set; }

    public byte[]? MiddleName { get; set; }

    public byte[]? LastName { get; set; }

    public byte[]? Email { get; set; }

    /// <summary>
    /// Non-nullable but set to null!, so a new instance holds null here until code assigns a value.
    /// </summary>
    public string Password { get; set; } = null!;

    public bool Isemailverified { get; set; }

    public byte Status { get; set; }

    public Guid? CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    /// <summary>
    /// Each collection starts empty, so child rows can be added to a new caregiver without null
    /// checks; Entity Framework fills them when they are loaded.
    /// </summary>
    public virtual ICollection<CaregiverAgeWorked> CaregiverAgeWorkeds { get; set; } = new List<CaregiverAgeWorked>();

    public virtual ICollection<CaregiverCheckrBackgroundStatus> CaregiverCheckrBackgroundStatuses { get; set; } = new List<CaregiverCheckrBackgroundStatus>();

    public virtual ICollection<CaregiverFavouriteClient> CaregiverFavouriteClients { get; set; } = new List<CaregiverFavouriteClient>();

    public virtual ICollection<CaregiverInvitation> CaregiverInvitations { get; set; } = new List<CaregiverInvitation>();

    public virtual ICollection<CaregiverVerificationCode> CaregiverVerificationCodes { get; set; } = new List<CaregiverVerificationCode>();

    public virtual ICollection<CaregiversAssociatedAgency> CaregiversAssociatedAgencies { get; set; } = new List<CaregiversAssociatedAgency>();

    public virtual ICollection<CaregiversAvailability> CaregiversAvailabilities { get; set; } = new List<CaregiversAvailability>();

    public virtual ICollection<CaregiversDetail> CaregiversDetails { get; set; } = new List<CaregiversDetail>();

    public virtual ICollection<CaregiversDocument> CaregiversDocuments { get; set; } = new List<CaregiversDocument>();

    public virtual ICollection<ClientFavouriteCaregiver> ClientFavouriteCaregivers { get; set; } = new List<ClientFavouriteCaregiver>();

    public virtual ICollection<ClientPairingDetail> ClientPairingDetails { get; set; } = new List<ClientPairingDetail>();

    public virtual ICollection<Meeting> Meetings { get; set; } = new List<Meeting>();
}
