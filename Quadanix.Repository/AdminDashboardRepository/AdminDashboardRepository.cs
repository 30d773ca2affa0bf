/*
 * Loads the admin dashboard for one user by calling the sp_GetAdminDashboardData stored procedure
 * through DbHelper with the user's id and the DefaultConnection connection string. The first
 * result table supplies the key metrics and the second supplies the support tickets, whose Files
 * column holds JSON that becomes a FileDetails list on each ticket. Each outcome is wrapped in a
 * ResponseViewModel with a status flag, a code (200, 404 or 500) and a resource-based message, so
 * callers read the result instead of catching exceptions.
 */
using System.Data;
using Quadanix.Interface.Repository.AdminDashboardRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.AdminDashboard;
using Quadanix.Library.ViewModels.Common;
using Quadanix.DataLayer.QuadanixContext;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels;

namespace Quadanix.Repository.AdminDashboardRepository
{
    public class AdminDashboardRepository : IAdminDashboardRepository
    {
        #region Variable declaration
        private readonly ILogger<AdminDashboardRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly string ConnectionString;
        private readonly ICommonRepository _commonRepository;
        #endregion
        #region Constructor
        public AdminDashboardRepository(ILogger<AdminDashboardRepository> logger, QuadanixContext context, IConfiguration configuration, ICommonRepository commonRepository)
        {
            _logger = logger;
            _context = context;
            // The connection string is resolved once at construction, so a missing
            // DefaultConnection entry fails construction with NullReferenceException rather than
            // failing on the first query.
            ConnectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException("ConnectionString");
            _commonRepository = commonRepository;
        }
        #endregion

        #region GetAdminDashboardDataAsync
        public async Task<ResponseViewModel> GetAdminDashboardDataAsync(Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {                
                SqlParameter[] parameters =
                {
                    new SqlParameter("@UserId", userId),
                };

                var ds = await DbHelper.GetDataSet("sp_GetAdminDashboardData", CommandType.StoredProcedure, parameters, ConnectionString);

                // Both result tables must be present; a null set or fewer than two tables gives a
                // 404 with no Data rather than a partial dashboard.
                if (ds is not null && ds.Tables.Count >= 2)
                {
                    var result = new AdminDashboardResponse();
                    // Only the first metrics row is used; an empty metrics table leaves KeyMetrics
                    // null while the response still reports success.
                    result.KeyMetrics = GlobalCode.ConvertToList<DashboardKpiResponse>(ds.Tables[0]).FirstOrDefault();
                    result.SupportTickets = GlobalCode.ConvertToList<SupportTicketDashboardItem>(ds.Tables[1]);

                    foreach (var ticket in result.SupportTickets)
                    {
                        // A blank or whitespace Files value gives an empty list; malformed JSON
                        // throws and ends in the 500 branch below.
                        ticket.FileDetails = string.IsNullOrWhiteSpace(ticket.Files)
                            ? new List<FileDetails>()
                            : Newtonsoft.Json.JsonConvert.DeserializeObject<List<FileDetails>>(ticket.Files);
                    }

                    response.Data = result;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.AdminDashboardData);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.AdminDashboardData);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from JSON parsing, is logged and converted into a
                // 500 response, so the method does not throw to its caller.
                _logger.LogError(ex, "Error in GetAdminDashboardDataAsync");
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }

            return response;
        }
        #endregion


    }
}
