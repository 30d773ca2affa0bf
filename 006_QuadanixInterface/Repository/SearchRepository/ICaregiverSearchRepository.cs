
namespace Quadanix.Interface.Repository.SearchRepository
{
    public interface ICaregiverSearchRepository
    {
    }
}
