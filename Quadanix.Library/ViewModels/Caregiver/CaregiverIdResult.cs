/*
 * Two small result shapes: a caregiver id paired with a meeting id, and a paired client's id, name
 * and byte pairing status.
 */
using System;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverIdResult
    {
        public Guid CaregiverId { get; set; }
        public Guid MeetingId { get; set; }
    }

    public class PairedClientWithCaregiver
    {
        public Guid ClientId { get; set; }
        public string ClientName { get; set; }
        public byte PairingStatus { get; set; }
    }
}
