
/*
 * Declares an interface with no members, so it exposes no operations.
 */
namespace Quadanix.Interface.Services.AdminManageCaregiverService
{
    public interface IAdminManageCaregiverService
    {
    }
}
