
/*
 * An empty interface; implementers need provide no members.
 */
namespace Quadanix.Interface.Repository.AgencyManageRoleRepository
{
    public interface IAgencyManageRoleRepository
    {
    }
}
