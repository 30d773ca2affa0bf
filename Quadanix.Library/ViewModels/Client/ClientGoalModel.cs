/*
 * Carries one optional goal description for a client.
 */
namespace Quadanix.Library.ViewModels.Client
{
    public class ClientGoalModel
    {
        public string? GoalDescription { get; set; }
    }
}
