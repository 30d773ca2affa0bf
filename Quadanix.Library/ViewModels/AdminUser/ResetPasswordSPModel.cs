/*
 * Holds a single UserId Guid and no other value.
 */
namespace Quadanix.Library.ViewModels.AdminUser
{
    public class ResetPasswordSPModel
    {
        public Guid UserId { get; set; }
    }
}
