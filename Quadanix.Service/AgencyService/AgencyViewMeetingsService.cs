/*
 * Serves an agency's meeting list, meeting detail and meeting export by forwarding to the injected
 * meetings repository. Each call passes the agency's Guid next to the request, so the agency is
 * identified by that argument rather than by anything in the service.
 */
using Quadanix.Interface.Repository.AgencyRepository;
using Quadanix.Interface.Services.AgencyServices;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using System;
using System.Threading.Tasks;

namespace Quadanix.Service.AgencyService
{
    public class AgencyViewMeetingsService : IAgencyViewMeetingsService
    {
        private readonly IAgencyViewMeetingsRepository _meetingsRepository;

        public AgencyViewMeetingsService(IAgencyViewMeetingsRepository meetingsRepository)
        {
            _meetingsRepository = meetingsRepository;
        }
        /// <summary>
        /// The list and export calls both use GridRequestFilterWithDatesModel, so an export can
        /// reuse the list's filter and dates.
        /// </summary>
        public async Task<ResponseViewModel> GetAllMeetingsListAsync(GridRequestFilterWithDatesModel request, Guid agencyId)
        {
            return await _meetingsRepository.GetAllMeetingsListAsync(request, agencyId);
        }

        // View Meeting Detail
        public async Task<ResponseViewModel> GetMeetingByIdAsync(Guid meetingId, Guid agencyId)
        {
            return await _meetingsRepository.GetMeetingByIdAsync(meetingId, agencyId);
        }
        // View Meeting Export Data
        public async Task<ResponseViewModel> ExportMeetingDataAsync(GridRequestFilterWithDatesModel request, Guid agencyId)
        {
            return await _meetingsRepository.ExportMeetingDataAsync(request, agencyId);
        }
    }
}
