/*
 * Agency role data access: lists one agency's roles for a Kendo grid, lists the agency menu, loads
 * a single role with its menu permissions, and adds, updates or deletes roles. Every method calls
 * a stored procedure through DbHelper, using the connection string read once in the constructor.
 * Read methods map result tables to view models with GlobalCode.ConvertToList. Write methods send
 * permissions as a table-valued parameter and map the procedure's numeric result to an outcome.
 * Each method catches its own exceptions and returns a ResponseViewModel whose Status, Code and
 * Message carry an HTTP-style result (200, 400, 404, 409 or 500) instead of throwing.
 */
using System.Data;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.AgencyManageRoleRepository;
using Quadanix.Interface.Repository.TokenRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.AdminManageRole;
using Quadanix.Library.ViewModels.AgencyManageRole;
using Quadanix.Library.ViewModels.Common;
using static Quadanix.Library.ViewModels.AdminManageRole.AdminManageRoleViewModel;
using static Quadanix.Library.ViewModels.AgencyManageRole.AgencyRoleDataModel;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Repository.AgencyManageRoleRepository
{
    /// <summary>
    /// Each public method builds and returns a new ResponseViewModel, so callers check Status and
    /// Code rather than catching exceptions.
    /// </summary>
    public class AgencyManageRoleRepository : IAgencyManageRoleRepository
    {
        private readonly ILogger<AgencyManageRoleRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly ITokenRepository _tokenRepository;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Resolved once at construction and passed to every DbHelper call, so all procedures run
        /// against the same database.
        /// </summary>
        private readonly string ConnectionString;

        public AgencyManageRoleRepository(
              ILogger<AgencyManageRoleRepository> logger,
              QuadanixContext context,
              ITokenRepository tokenRepository,
              IConfiguration configuration
    )
        {
            _logger = logger;
            _context = context;
            _tokenRepository = tokenRepository;
            _configuration = configuration;
            // A missing "DefaultConnection" entry makes construction throw a
            // NullReferenceException named after this field, so the repository cannot exist
            // without a connection string.
            ConnectionString = _configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException(nameof(ConnectionString));
        }

        /// <summary>
        /// Get All Agency Role
        /// </summary>
        /// <param name="request"></param>
        /// <param name="agencyId"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> GetAllAgencyRoleAsync(GridRequestFilterModel request, Guid agencyId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // GridBinder reads the Kendo request for ModuleType.AgencyRole and supplies both
                // the filter text sent to the procedure and the sort member and direction.
                GridBinder gridBinder = new GridBinder(request.KendoDataSourceRequest, ModuleType.AgencyRole);
                string filters = gridBinder.GetFilterDescriptor();
                // With a sort member "RoleName", this builds "RoleName" followed by a space and
                // the direction. With no sort member it is an empty string, and the DBNull
                // fallback below does not apply, so the procedure receives "" rather than NULL.
                string sortOrder = gridBinder.SortInfo.Member.HasValue() ? $"{gridBinder.SortInfo.Member} {gridBinder.SortInfo.Direction}" : string.Empty;

                // Page number and size are passed as the Kendo request holds them, so paging
                // happens inside the procedure. Null custom search or filters are sent as SQL
                // NULL.
                SqlParameter[] parameters = {
                new SqlParameter("@AgencyId", agencyId),
               new SqlParameter("@PageNumber", request.KendoDataSourceRequest.Page),
    new SqlParameter("@PageSize", request.KendoDataSourceRequest.PageSize),
    new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
    new SqlParameter("@Filters", filters ?? (object)DBNull.Value),
    new SqlParameter("@SortOrder", sortOrder ?? (object)DBNull.Value)
            };

                AgencyRoleDataModel data = new AgencyRoleDataModel();
                // The procedure is expected to return the page of rows in the first table and,
                // optionally, the total matching count in the first cell of a second table.
                DataSet result = await DbHelper.GetDataSet("sp_GetAllAgencyRoleList", CommandType.StoredProcedure, parameters, ConnectionString);

                // Success depends only on at least one table being returned, so a first table with
                // zero rows still yields 200 with an empty list. 404 is returned only when no
                // DataSet or no table comes back.
                if (result != null && result.Tables.Count > 0)
                {
                    data.AgencyRoleList = GlobalCode.ConvertToList<AgencyRoleListModel>(result.Tables[0]).ToList();
                    // For example, with 37 matching roles and a page size of 10, the first table
                    // has 10 rows and the second holds 37, so Total is 37. Without a second table,
                    // Total would fall back to 10. A second table with no rows makes Rows[0]
                    // throw, which ends in the 500 branch.
                    data.Total = result.Tables.Count > 1
                        ? Convert.ToInt32(result.Tables[1].Rows[0][0])
                        : data.AgencyRoleList.Count;
                    response.Data = data;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.RoleText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.RoleText);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error in GetAllAgencyRoleAsync");
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        /// <summary>
        /// Takes no parameters and returns every menu row from sp_GetAllAgencyMenu, mapped into the
        /// admin menu models rather than agency-specific ones.
        /// </summary>
        public async Task<ResponseViewModel> GetAllAgencyMenuAsync()
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                // A null parameter array is passed to DbHelper because the procedure takes no
                // inputs.
                DataSet result = await DbHelper.GetDataSet("sp_GetAllAgencyMenu", CommandType.StoredProcedure, null, ConnectionString);
                AdminMenuResponseModel data = new AdminMenuResponseModel();
                if (result != null && result.Tables.Count > 0)
                {
                    data.AdminMenuList = GlobalCode.ConvertToList<AdminMenuListModel>(result.Tables[0]).ToList();
                    response.Data = data;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.MenuText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.RoleText);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        /// <summary>
        /// Get Agency Role By Id
        /// </summary>
        /// <param name="id"></param>
        public async Task<ResponseViewModel> GetAgencyRoleByIdAsync(int id)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                AgencyRoleModel data = new AgencyRoleModel();
                SqlParameter[] parameters = { new SqlParameter("@Id", id) };
                var result = await DbHelper.GetDataSet("sp_GetAgencyRoleById", CommandType.StoredProcedure, parameters, ConnectionString);

                // Unlike the list method, a first table with no rows counts as not found here, so
                // an unknown id gives 404.
                if (result != null && result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is used. Any extra rows the procedure returns for the
                    // same id are ignored.
                    data = GlobalCode.ConvertToList<AgencyRoleModel>(result.Tables[0]).FirstOrDefault();

                    // Permissions are attached only when a second table exists and has rows.
                    // Otherwise PermissionModel keeps whatever value a new AgencyRoleModel starts
                    // with.
                    if (result.Tables.Count > 1 && result.Tables[1].Rows.Count > 0)
                    {
                        var permissions = GlobalCode.ConvertToList<AgencyMenuRolePermissionModel>(result.Tables[1]).ToList();
                        data.PermissionModel = permissions;
                    }
                    response.Status = true;
                    response.Code = 200;
                    response.Data = data;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.RoleText);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }


        /// <summary>
        /// Save agency role
        /// </summary>
        /// <param name="model"></param>
        public async Task<ResponseViewModel> AddAgencyRoleAsync(AddAgencyRoleModel model)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // This unnamed parameter has ReturnValue direction, so after execution it holds
                // the integer the procedure passes to RETURN. Its value is what selects the
                // outcome below.
                var outputCodeParam = new SqlParameter
                {
                    Direction = ParameterDirection.ReturnValue,
                    SqlDbType = SqlDbType.Int
                };

                // The permissions list becomes a DataTable sent as a structured parameter. Its
                // columns must match the dbo.AgencyRolePermissionType table type on the server, or
                // the call fails and lands in the 500 catch.
                var dtParam = DbHelper.ToDataTable(model.Permissions);

                // The return-value parameter is appended after the named inputs so it is sent with
                // the same command.
                var parameters = new[]
                {
                new SqlParameter("@AgencyId", model.AgencyId),
                new SqlParameter("@RoleName", model.RoleName),
                new SqlParameter("@Description", model.Description ?? (object)DBNull.Value),
                new SqlParameter("@CreatedBy", model.CreatedBy),
                new SqlParameter("@Permissions", dtParam)
                {
                    SqlDbType = SqlDbType.Structured,
                    TypeName = "dbo.AgencyRolePermissionType"
                }
            }
            .Concat(new[] { outputCodeParam }).ToArray();

                // The call is synchronous. Nothing in this method is awaited, so it completes
                // before the return code is read.
                DbHelper.ExecuteNonQuery("sp_AddAgencyRole", CommandType.StoredProcedure, parameters, ConnectionString);

                // If the procedure returns nothing usable, Value is not an int, and the cast
                // throws into the catch, giving 500.
                int returnCode = (int)outputCodeParam.Value;

                // A return of 0 is treated as a duplicate role name for the agency (409) and 1 as
                // success. Any other value, for example -1, gives 500 with the unexpected-error
                // message.
                switch (returnCode)
                {
                    case 0:
                        response.Status = false;
                        response.Code = 409;
                        response.Message = string.Format(CommonResources.AlreadyExist, CommonResources.RoleText);
                        break;

                    case 1:
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.RoleText);
                        break;

                    default:
                        response.Status = false;
                        response.Code = 500;
                        response.Message = CommonResources.UnexpectedErrorMessage;
                        break;
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;

        }

        /// <summary>
        /// Update Agency Role
        /// </summary>
        /// <param name="model"></param>
        public async Task<ResponseViewModel> UpdateAgencyRoleAsync(UpdateAgencyRoleModel model)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // Unlike add and delete, update reads a named OUTPUT parameter, so
                // sp_UpdateAgencyRole must declare @ReturnCode as OUTPUT and set it.
                var outputCodeParam = new SqlParameter("@ReturnCode", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };

                // Permissions are sent with the same table type as add, so the same column
                // contract applies.
                DataTable dtParam = DbHelper.ToDataTable(model.Permissions);
                var parameters = new[]
                {
                new SqlParameter("@Id", model.Id),
                new SqlParameter("@RoleName", model.RoleName),
                new SqlParameter("@Description", model.Description ?? (object)DBNull.Value),
                new SqlParameter("@UpdatedBy", model.UpdatedBy),
                new SqlParameter("@Permissions", dtParam)
                {
                    SqlDbType = SqlDbType.Structured,
                    TypeName = "dbo.AgencyRolePermissionType"
                },
                outputCodeParam
            };
                DbHelper.ExecuteNonQuery("sp_UpdateAgencyRole", CommandType.StoredProcedure, parameters, ConnectionString);

                // A null or DBNull output value makes this cast throw, and the catch returns 500.
                int returnCode = (int)outputCodeParam.Value;

                // Only 1 counts as success. Any other value, including 0, gives 500, so update has
                // no separate duplicate-name or not-found outcome.
                if (returnCode == 1)
                {
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.UpdatedSuccessfully, CommonResources.RoleText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.UnexpectedErrorMessage;

                }
            }
            catch (Exception ex)
            {
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
                response.Status = false;
            }
            return response;
        }


        /// <summary>
        /// Delete Agency Role
        /// </summary>
        /// <param name="id"></param>
        /// <param name="updatedBy"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> DeleteAgencyRoleAsync(int id, Guid updatedBy)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // As in add, the procedure's RETURN value decides the result, so
                // sp_DeleteAgencyRole must return 0, 1 or another code.
                var outputCodeParam = new SqlParameter
                {
                    Direction = ParameterDirection.ReturnValue,
                    SqlDbType = SqlDbType.Int
                };

                // updatedBy is passed alongside the id so the procedure receives who performed the
                // delete.
                var parameters = new[]
                {
                new SqlParameter("@Id", id),
                new SqlParameter("@UpdatedBy", updatedBy)
            }
            .Concat(new[] { outputCodeParam })
            .ToArray();

                DbHelper.ExecuteNonQuery("sp_DeleteAgencyRole", CommandType.StoredProcedure, parameters, ConnectionString);
                int returnCode = (int)outputCodeParam.Value;

                // 0 means the procedure refused the delete and maps to 400 with the
                // role-not-deleted message. 1 maps to 200. Any other code gives 500.
                switch (returnCode)
                {
                    case 0:
                        response.Status = false;
                        response.Code = 400;
                        response.Message = string.Format(CommonResources.RoleNotDelete, CommonResources.RoleText);
                        break;
                    case 1:
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.deletedSuccessfully, CommonResources.RoleText);
                        break;

                    default:
                        response.Status = false;
                        response.Code = 500;
                        response.Message = CommonResources.UnexpectedErrorMessage;
                        break;
                }

            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
    }
}
