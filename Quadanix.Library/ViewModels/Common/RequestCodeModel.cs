/*
 * Request body with one code string. By default [Required] rejects null, empty and whitespace-only
 * strings.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Common
{
    public class RequestCodeModel
    {
        [Required]
        public string? Code { get; set; }
    }
}
