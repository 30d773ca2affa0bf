/*
 * Extends the agency client fields with the owning agency and the creator's identifier.
 */
using System;

namespace Quadanix.Library.ViewModels.Client
{
    public class AddAgencyClientModel: AgencyClientViewModel
    {
        public Guid AgencyId { get; set; }
        public Guid CreatedBy { get; set; }
    }
}
