/*
 * Request that sets a client's pairing state with one caregiver. IsPaired is a byte, so values
 * other than 0 and 1 are accepted.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Client
{
    public class ClientCaregiverPairingRequestModel
    {

        [Required]
        public Guid CaregiverId { get; set; }

        [Required]
        public byte IsPaired { get; set; }
    }
}
