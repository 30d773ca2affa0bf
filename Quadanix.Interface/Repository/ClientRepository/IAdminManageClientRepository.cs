
/*
 * Declares an interface with no members, so it exposes no operations.
 */
namespace Quadanix.Interface.Repository.ClientRepository
{
    public interface IAdminManageClientRepository
    {
    }
}
