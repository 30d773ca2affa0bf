/*
 * Pairing request for one client; IsPaired is a byte, not a bool.
 */
using System;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverClientPairingRequestModel
    {
        public Guid ClientId { get; set; } = Guid.Empty;
        public byte IsPaired { get; set; } = 0;
    }
}
