/*
 * Looks up, for one caregiver user id, the agencies the caregiver is linked to and the caregiver's
 * active documents, and wraps each result in a ResponseViewModel with a formatted success message.
 * The document path runs through GetCaregiverDocuments into GetCaregiverAdditionalDocumentsAsync.
 * That method reads the settings row once and builds every document's address by putting that
 * row's CDN prefix in front of the stored file path.
 */
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Microsoft.EntityFrameworkCore;

namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository : ICaregiverRepository
    {
        /// <summary>
        /// The caregiver's agency links: each agency with its approval status and link status.
        /// </summary>
        public async Task<ResponseViewModel> CheckStatusForAgency(Guid userId)
        {
            // Only the agency id and the two status bytes are selected. A caregiver with no links
            // gets an empty list and still the success message.
            var links = await _context.CaregiversAssociatedAgencies
                .Where(a => a.CaregiversId == userId)
                .Select(a => new { a.AgencyId, a.ApprovalStatus, a.Status })
                .ToListAsync();
            return new ResponseViewModel
            {
                Data = links,
                Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.Associatedagencies)
            };
        }

        /// <summary>
        /// All active documents of the caregiver, with their CDN addresses.
        /// </summary>
        private async Task<ResponseViewModel> GetCaregiverDocuments(Guid userId) => new ResponseViewModel
        {
            Data = await GetCaregiverAdditionalDocumentsAsync(userId),
            Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.Document)
        };

        private async Task<List<CaregiverDocumentsViewModel>> GetCaregiverAdditionalDocumentsAsync(Guid userId)
        {
            // The first settings row supplies Cdnurl followed by CaregiverDocumentFolderName. If
            // there is no row, or Cdnurl is empty, the prefix is empty and DocumentUrl ends up as
            // the bare DocPath. For example, Cdnurl "A", folder "B" and DocPath "C" give "ABC".
            var setting = await _context.Settings.FirstOrDefaultAsync();
            var cdnUrl = setting != null && !string.IsNullOrEmpty(setting.Cdnurl) ? setting.Cdnurl + setting.CaregiverDocumentFolderName : string.Empty;
            // Only active documents are loaded, newest first, and the rows are fully materialised
            // before the mapping below runs in memory.
            var documents = await _context.CaregiversDocuments
                .Where(d => d.CaregiverId == userId && d.Status == (byte)Status.Active)
                .OrderByDescending(d => d.CreatedOn)
                .ToListAsync();
            // DocumentTypeName is the description of the stored DocType in CaregiverDocumentType.
            // DocumentFileName keeps the raw path, while DocumentUrl adds the prefix.
            return documents.Select(d => new CaregiverDocumentsViewModel
            {
                Id = d.Id,
                CaregiverId = d.CaregiverId,
                DocumentTitle = d.Title,
                DocumentType = d.DocType,
                DocumentTypeName = GlobalCode.GetEnumDescription<CaregiverDocumentType>(d.DocType),
                OtherDocTypeNote = d.OtherDocTypeNote,
                DocumentFileName = d.DocPath,
                DocumentUrl = cdnUrl + d.DocPath
            }).ToList();
        }
    }
}
