/*
 * Request body with one text value; the empty default fails the required check.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Common
{
    public class RequestTextIdModel
    {
        [Required]
        public string Text { get; set; } = string.Empty;
    }
}
