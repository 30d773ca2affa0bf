/*
 * Describes one client and its links. The Guid Id is the key that the ClientId of each child row
 * points to, and each navigation collection holds one kind of those rows. Name and email fields
 * are stored as byte arrays while Password is a string, so any text handling for the byte fields
 * happens outside this type. CreatedBy is required; the update fields are optional.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class Client
{
    public Guid Id { get; set; }

    /// <summary>
    /// Kept apart from the Guid Id; this type puts no rule on its contents.
    /// </summary>
    public byte[] UniqueId { get; set; }

    public byte[] FirstName { get; set; }

    public byte[] LastName { get; set; }

    public byte[] MiddleName { get; set; }

    public byte[] Email { get; set; }

    public string Password { get; set; }

    public byte Status { get; set; }

    public bool Isemailverified { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }
    
    public DateTime? SetPasswordLinkExpiry { get; set; }

    public byte? InvitationStatus { get; set; }

    /// <summary>
    /// Each collection starts as an empty list, so a new Client can be added to without a null
    /// check.
    /// </summary>
    public virtual ICollection<ClientAdaptiveEquipment> ClientAdaptiveEquipments { get; set; } = new List<ClientAdaptiveEquipment>();

    public virtual ICollection<ClientAssociatedAgency> ClientAssociatedAgencies { get; set; } = new List<ClientAssociatedAgency>();

    public virtual ICollection<ClientAvailability> ClientAvailabilities { get; set; } = new List<ClientAvailability>();

    public virtual ICollection<ClientDetail> ClientDetails { get; set; } = new List<ClientDetail>();

    public virtual ICollection<ClientGoal> ClientGoals { get; set; } = new List<ClientGoal>();

    public virtual ICollection<ClientPairingDetail> ClientPairingDetails { get; set; } = new List<ClientPairingDetail>();

    public virtual ICollection<ClientPlanDetail> ClientPlanDetails { get; set; } = new List<ClientPlanDetail>();

    public virtual ICollection<ClientVerificationCode> ClientVerificationCodes { get; set; } = new List<ClientVerificationCode>();

    public virtual ICollection<Meeting> Meetings { get; set; } = new List<Meeting>();
}
