/*
 * Identifies an agency user by Guid and gives a new integer status value.
 */
namespace Quadanix.Library.ViewModels.AgencyUser
{
    public class UpdateAgencyUserStausModel
    {
        public Guid Id { get; set; }

        public int Status { get; set; }
    }
}
