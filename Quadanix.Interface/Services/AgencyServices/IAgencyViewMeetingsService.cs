/*
 * Declares an agency's meeting views: list, export and single lookup, each scoped by an agency
 * Guid. List and export share GridRequestFilterWithDatesModel.
 */
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Interface.Services.AgencyServices
{
    public interface IAgencyViewMeetingsService
    {
        Task<ResponseViewModel> ExportMeetingDataAsync(GridRequestFilterWithDatesModel request, Guid agencyId);
        Task<ResponseViewModel> GetAllMeetingsListAsync(GridRequestFilterWithDatesModel request, Guid agencyId);
        Task<ResponseViewModel> GetMeetingByIdAsync(Guid meetingId, Guid agencyId);
    }
}
