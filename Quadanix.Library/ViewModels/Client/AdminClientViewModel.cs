/*
 * Declares an admin client view model that has no members.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class AdminClientViewModel
    {
    }
}
