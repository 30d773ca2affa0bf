/*
 * Defines the error payload: a list of field and message pairs with lowercase property names. The
 * list starts empty and both strings default to empty.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class ErrorResponse
    {
        public List<ErrorMessage> errors { get; set; } = new List<ErrorMessage>();
    }

    public class ErrorMessage
    {
        public string field { get; set; } = string.Empty;
        public string message { get; set; } = string.Empty;
    }

}
