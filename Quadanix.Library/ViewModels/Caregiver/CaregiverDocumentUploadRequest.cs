/*
 * Document upload metadata; DocumentType is an int code and OtherDocTypeNote carries free text.
 */
namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverDocumentUploadRequest
    {
        public string DocumentTitle { get; set; } = null;
        public int DocumentType { get; set; } = 0;
        public string FileName { get; set; } = null;
        public string OtherDocTypeNote { get; set; } = null;
    }
}
