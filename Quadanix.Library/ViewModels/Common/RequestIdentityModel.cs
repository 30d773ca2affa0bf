/*
 * Request body with one int id; 0 still passes the required check.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Common
{
    public class RequestIdentityModel
    {
        [Required]
        public int RequestId { get; set; }
    }
}
