/*
 * Request body with one token; the empty default fails the required check until a value is sent.
 */
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Common
{
    public class RequestTokenModel
    {
        [Required]
        public string Token { get; set; } = string.Empty;
    }

}
