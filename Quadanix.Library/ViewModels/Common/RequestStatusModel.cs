/*
 * Request body with one boolean status; false still passes the required check.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Common
{
    public class RequestStatusModel
    {
        [Required]
        public bool Status { get; set; }
    }
}
