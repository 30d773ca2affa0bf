/*
 * Models an agency row: contact and address fields held as byte arrays, required state and country
 * ids, status and audit stamps, and navigations to the roles, users, invitations, caregiver and
 * client links and meetings that point at it.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.DataLayer.QuadanixContext;

public class Agency
{
    public Guid Id { get; set; }

    /// <summary>
    /// These fields are typed byte[] rather than string, so code that reads them must turn the
    /// bytes into text itself; this class does no conversion.
    /// </summary>
    public byte[]? AgencyName { get; set; }

    public byte[]? FirstName { get; set; }

    public byte[]? LastName { get; set; }

    public byte[]? Email { get; set; }

    public byte[]? Phone { get; set; }

    public byte[]? AlternatePhone { get; set; }

    public byte[]? Address { get; set; }

    public byte[]? City { get; set; }

    public int StateId { get; set; }

    public int CountryId { get; set; }

    public byte[]? PostalCode { get; set; }

    public byte Status { get; set; }

    public Guid Createdby { get; set; }

    public DateTime CreatedOn { get; set; }

    public Guid? Updatedby { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public virtual ICollection<AgencyRole> AgencyRoles { get; set; } = new List<AgencyRole>();

    public virtual ICollection<AgencyUser> AgencyUsers { get; set; } = new List<AgencyUser>();

    public virtual ICollection<CaregiverInvitation> CaregiverInvitations { get; set; } = new List<CaregiverInvitation>();

    public virtual ICollection<CaregiversAssociatedAgency> CaregiversAssociatedAgencies { get; set; } = new List<CaregiversAssociatedAgency>();

    public virtual ICollection<ClientAssociatedAgency> ClientAssociatedAgencies { get; set; } = new List<ClientAssociatedAgency>();

    public virtual ICollection<ClientInvitation> ClientInvitations { get; set; } = new List<ClientInvitation>();

    /// <summary>
    /// The reference is non-nullable but set to null!, so it stays null on a new instance until it
    /// is loaded or assigned.
    /// </summary>
    public virtual Country Country { get; set; } = null!;

    public virtual ICollection<Meeting> Meetings { get; set; } = new List<Meeting>();

    public virtual State State { get; set; } = null!;
}
