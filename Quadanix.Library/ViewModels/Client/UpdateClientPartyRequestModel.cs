/*
 * Reuses the party registration fields and adds the Id of the party to update.
 */
using System;

namespace Quadanix.Library.ViewModels.Client
{
    public class UpdateClientPartyRequestModel : ClientPartyRegistrationRequest
    {
        public Guid Id { get; set; }
    }
}
