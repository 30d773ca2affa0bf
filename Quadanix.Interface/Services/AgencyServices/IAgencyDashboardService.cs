
/*
 * Declares an interface with no members, so it exposes no operations.
 */
namespace Quadanix.Interface.Services.AgencyServices
{
    public interface IAgencyDashboardService
    {
    }
}
