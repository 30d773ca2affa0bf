/*
 * Pairs a document's title with its stored path; either may be null.
 */
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Library.ViewModels.Client
{
    public class CaregiverDocuments
    {
        public string? Title { get; set; }
        public string? DocPath { get; set; }
    }
}
