/*
 * Caregiver document row pairing the numeric DocumentType with its display name, the stored file
 * name and a separate retrieval URL; all strings start null.
 */
using System;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverDocumentsViewModel
    {
        public Guid Id { get; set; }
        public Guid CaregiverId { get; set; }
        public string DocumentTitle { get; set; } = null;
        public int DocumentType { get; set; } = 0;
        public string DocumentTypeName { get; set; } = null;
        public string OtherDocTypeNote { get; set; } = null;
        public string DocumentFileName { get; set; } = null;
        public string DocumentUrl { get; set; } = null;
    }
}
