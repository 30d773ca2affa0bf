/*
 * Loads an agency's dashboard by running a stored procedure with the agency id and an optional
 * date range. It then maps the first result table to one key-metrics record and the second to the
 * list of today's meetings. Every outcome is wrapped in a ResponseViewModel with a status flag, an
 * HTTP-style code and a resource-based message. Exceptions are logged and reported as code 500
 * instead of being thrown.
 */
using Quadanix.Interface.Repository.AgencyRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.AgencyDashboard;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Interface.Repository.CommonRepository;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System.Data;

namespace Quadanix.Repository.AgencyRepository
{
    public class AgencyDashboardRepository : IAgencyDashboardRepository
    {
        private readonly ILogger<AgencyDashboardRepository> _logger;
        private readonly Quadanix.DataLayer.QuadanixContext.QuadanixContext _context;
        private readonly string ConnectionString;
        private readonly ICommonRepository _commonRepository;

        public AgencyDashboardRepository(
            ILogger<AgencyDashboardRepository> logger,
            Quadanix.DataLayer.QuadanixContext.QuadanixContext context,
            IConfiguration configuration,
            ICommonRepository commonRepository)
        {
            _logger = logger;
            _context = context;
            // Construction fails at once when the "DefaultConnection" string is missing, so later
            // queries can rely on ConnectionString being set.
            ConnectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException("ConnectionString");
            _commonRepository = commonRepository;
        }

        public async Task<ResponseViewModel> GetAgencyDashboardDataAsync(AgencyDashboardRequest request, Guid AgencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@AgencyId", AgencyId),
                    new SqlParameter("@FromDate", (object)request.FromDate ?? DBNull.Value),
                    new SqlParameter("@ToDate", (object)request.ToDate ?? DBNull.Value),
                };

                DataSet dataSet = await DbHelper.GetDataSet("sp_GetAgencyDashboardData", CommandType.StoredProcedure,parameters, ConnectionString);

                // Both result sets are required; a null DataSet or fewer than two tables falls to
                // the 404 branch instead of failing on the table index.
                if (dataSet != null && dataSet.Tables.Count >= 2)
                {
                    var dashboardResponse = new AgencyDashboardResponse
                    {
                        KeyMetrics = GlobalCode.ConvertToList<AgencyDashboardKpiResponse>(dataSet.Tables[0]).FirstOrDefault(),
                        TodayMeetings = GlobalCode.ConvertToList<AgencyTodayMeetingItem>(dataSet.Tables[1])
                    };

                    response.Data = dashboardResponse;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.AgencyDashboardData);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.AgencyDashboardData);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the query or the mapping ends here, so callers get a response
                // object with code 500 and a generic message, never the exception itself.
                _logger.LogError(ex, "Error in GetAgencyDashboardDataAsync");
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
    }
}
