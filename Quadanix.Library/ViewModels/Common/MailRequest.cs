/*
 * Describes an email: subject, body, and recipient arrays for to, carbon copy and blind copy.
 * Every field is optional.
 */
namespace Quadanix.Library.ViewModels.Common
{
    public class MailRequest
    {
        public string? Subject { get; set; }
        public string[]? SendTo { get; set; }
        public string[]? CCTo { get; set; }
        public string[]? BCCTo { get; set; }
        public string? Body { get; set; }
    }
}
