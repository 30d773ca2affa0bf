/*
 * Request body with one Guid id; an empty Guid still passes the required check.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Common
{
    public class RequestIdModel
    {
        [Required]
        public Guid RequestId { get; set; }
    }
}
