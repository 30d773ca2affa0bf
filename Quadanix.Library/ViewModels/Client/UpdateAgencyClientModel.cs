/*
 * Adds the record identifier to the agency client fields for updates.
 */
using System;

namespace Quadanix.Library.ViewModels.Client
{
    public class UpdateAgencyClientModel : AgencyClientViewModel
    {
        public Guid Id { get; set; }
    }
}
