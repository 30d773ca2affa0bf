
namespace Quadanix.Interface.Repository.ClientRepository
{
    public interface IClientSubscriptionJobRepository
    {
        Task AutoCheckSubscriptionPlanAsync();
    }
}
