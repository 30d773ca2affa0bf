/*
 * Generic response envelope. Its defaults, code 200 and Status true, describe success unless a
 * caller overrides them.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class ResponseViewModel
    {
        public int Code { get; set; } = 200;
        public bool Status { get; set; } = true;
        public string? Message { get; set; }
        public object? Data { get; set; }
    }
}
