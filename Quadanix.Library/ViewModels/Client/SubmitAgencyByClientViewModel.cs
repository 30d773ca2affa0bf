/*
 * Pairs an agency id with an optional invitation code submitted by a client.
 */
using System;

namespace Quadanix.Library.ViewModels.Client
{
    public class SubmitAgencyByClientViewModel
    {
        public Guid AgencyId { get; set; }
        public string? InvitationCode { get; set; }
    }
}
