/*
 * Runs an agency's meeting procedures on the DefaultConnection database and fills one
 * ResponseViewModel per call. Each method creates its response before the try, sets Data and
 * Message on success, and in the catch overwrites Status, Code and Message with a 500 failure.
 * Every query sends the agency's id along with the request. The grid and the export share
 * GridQuery filter and sort strings plus an optional date range. The detail call reads a meeting
 * and its notes from two result sets.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Quadanix.Interface.Repository.AgencyRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Agency;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Meetings;
using System.Data;

namespace Quadanix.Repository.AgencyRepository
{
    /// <summary>
    /// The meetings of an agency's caregivers and clients: the grid, one meeting with its notes,
    /// and the Excel export.
    /// </summary>
    public class AgencyViewMeetingsRepository : IAgencyViewMeetingsRepository
    {
        private readonly string ConnectionString;

        public AgencyViewMeetingsRepository(IConfiguration configuration)
        {
            ConnectionString = configuration.GetConnectionString("DefaultConnection")
                           ?? throw new NullReferenceException("ConnectionString");
        }

        public async Task<ResponseViewModel> GetAllMeetingsListAsync(GridRequestFilterWithDatesModel request, Guid agencyId)
        {
            // Created before the try so the catch block can mark this same object as failed.
            var response = new ResponseViewModel();
            try
            {
                // Same module type as the export, so both build matching filter and sort strings
                // from one request.
                var (filters, sortOrder) = GridQuery.For(request, ModuleType.AgencyViewMeetings);
                // Null search text and null dates are sent as DBNull; with both dates null, no
                // date bounds are passed.
                SqlParameter[] parameters =
                {
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@Filters", filters),
                    new SqlParameter("@SortOrder", sortOrder),
                    new SqlParameter("@StartDate", request.StartDate ?? (object)DBNull.Value),
                    new SqlParameter("@EndDate", request.EndDate ?? (object)DBNull.Value),
                    new SqlParameter("@AgencyId", agencyId),
                    new SqlParameter("@PageNumber", request.KendoDataSourceRequest.Page),
                    new SqlParameter("@PageSize", request.KendoDataSourceRequest.PageSize),
                };
                // Expects the page's rows first and a one-cell total second.
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetAgencyMeetingsList", CommandType.StoredProcedure, parameters, ConnectionString);
                // Total is the first cell of the second table; a missing row there throws and
                // falls to the 500 branch.
                response.Data = new AgencyViewMeetingsDataModel
                {
                    Meetings = GlobalCode.ConvertToList<AgencyMeetingListViewModel>(dataSet.Tables[0]),
                    Total = Convert.ToInt32(dataSet.Tables[1].Rows[0][0])
                };
                response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.MeetingText);
            }
            catch (Exception)
            {
                // Any failure, including a missing result set, ends here with code 500.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        public async Task<ResponseViewModel> GetMeetingByIdAsync(Guid meetingId, Guid agencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                // The agency id travels with the meeting id, so the procedure can scope the lookup
                // to that agency.
                SqlParameter[] parameters = { new SqlParameter("@MeetingId", meetingId), new SqlParameter("@AgencyId", agencyId) };
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetAgencyMeetingById", CommandType.StoredProcedure, parameters, ConnectionString);
                // Only the first row is taken; an empty first table gives null.
                var meeting = GlobalCode.ConvertToList<AgencyMeetingDetailViewModel>(dataSet.Tables[0]).FirstOrDefault();
                // No row means 404, and the notes table is never read.
                if (meeting == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                    return response;
                }
                // Notes come from the second result set and are attached only once the meeting is
                // found. A missing second table throws and gives 500.
                meeting.MeetingNotes = GlobalCode.ConvertToList<MeetingNotesList>(dataSet.Tables[1]);
                response.Data = meeting;
                response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.MeetingText);
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        public async Task<ResponseViewModel> ExportMeetingDataAsync(GridRequestFilterWithDatesModel request, Guid agencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                // Same filters, sort and date range as the grid, without page number or size.
                var (filters, sortOrder) = GridQuery.For(request, ModuleType.AgencyViewMeetings);
                SqlParameter[] parameters =
                {
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@Filters", filters),
                    new SqlParameter("@SortOrder", sortOrder),
                    new SqlParameter("@StartDate", request.StartDate ?? (object)DBNull.Value),
                    new SqlParameter("@EndDate", request.EndDate ?? (object)DBNull.Value),
                    new SqlParameter("@AgencyId", agencyId),
                };
                DataSet dataSet = await DbHelper.GetDataSet("sp_ExportAgencyMeetingsData", CommandType.StoredProcedure, parameters, ConnectionString);
                // The first result set becomes a single worksheet named Agency Meetings.
                var file = ExcelHelper.GenerateExcelFile(dataSet.Tables[0], "Agency Meetings");
                response.Data = new ExportExcelData { fileByte = file, fileName = "AgencyMeetings.xlsx" };
                response.Message = string.Format(CommonResources.ExportSuccessfully, CommonResources.MeetingText);
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
    }
}
