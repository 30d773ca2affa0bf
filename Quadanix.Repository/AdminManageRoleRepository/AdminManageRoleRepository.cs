/*
 * Admin role and admin menu data access: each method runs a SQL Server stored procedure through
 * DbHelper, using the connection string read once in the constructor. Read methods map the
 * returned DataSet tables into view models with GlobalCode.ConvertToList. Write methods send the
 * role's permissions as a table-valued parameter and turn the procedure's integer result into an
 * HTTP-style code. Every method returns a ResponseViewModel carrying Status, Code and a localized
 * Message. Exceptions never leave these methods; they become a 500 response with a generic
 * message.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.AdminManageRoleRepository;
using Quadanix.Interface.Repository.TokenRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Common;
using Kendo.Mvc.Extensions;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;


namespace Quadanix.Repository.AdminManageRoleRepository
{

    /// <summary>
    /// Implements IAdminManageRoleRepository; callers read the outcome from the response's Status
    /// and Code rather than from exceptions.
    /// </summary>
    public class AdminManageRoleRepository : IAdminManageRoleRepository
    {
        #region variables
        private readonly ILogger<AdminManageRoleRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly ITokenRepository _tokenRepository;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Resolved once at construction and shared by every stored procedure call in this class.
        /// </summary>
        private readonly string ConnectionString;
        #endregion

        #region Ctor
        public AdminManageRoleRepository(ILogger<AdminManageRoleRepository> logger, QuadanixContext context, ITokenRepository tokenRepository, IConfiguration configuration)
        {
            _logger = logger;
            _context = context;
            _tokenRepository = tokenRepository;
            _configuration = configuration;
            // A missing "DefaultConnection" entry throws here, so the problem shows up when the
            // repository is created, not on the first query.
            ConnectionString = _configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException("ConnectionString");
        }
        #endregion

        #region AdminRoleMenu Functions
        /// <summary>
        /// Getting List of AdminRole
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> GetAllAdminRoleAsync(Library.ViewModels.Common.CommonSettingsModel.GridRequestFilterModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                // GridBinder reads paging, filtering and sorting from the Kendo grid request for
                // the AdminRole module; the filter text it produces is passed to the procedure
                // unchanged as @Filters.
                var gridUtil = new GridBinder(request.KendoDataSourceRequest, ModuleType.AdminRole);
                var filterJson = gridUtil.GetFilterDescriptor();

                string sortOrder = string.Empty;
                // sortOrder stays an empty string unless the grid names a sort member; otherwise
                // it is the member and the direction joined by a space.
                if (gridUtil.SortInfo.Member.HasValue())
                {
                    sortOrder = $"{gridUtil.SortInfo.Member} {gridUtil.SortInfo.Direction}";
                }

                // Nullable inputs are replaced with DBNull.Value, because ADO.NET does not send a
                // parameter whose Value is null and the procedure would then treat it as not
                // supplied.
                var parameters = new SqlParameter[]
                {
                                new SqlParameter("@PageNumber", request.KendoDataSourceRequest.Page),
                                new SqlParameter("@PageSize", request.KendoDataSourceRequest.PageSize),
                                new SqlParameter("@CustomSearch", (object)request.CustomSearch ?? DBNull.Value),
                                new SqlParameter("@Filters", (object)filterJson ?? DBNull.Value),
                                new SqlParameter("@SortOrder", (object)sortOrder ?? DBNull.Value),
                };
                var perksData = new Library.ViewModels.AdminManageRole.AdminManageRoleViewModel.AdminRoleDataModel();
                // The procedure is expected to return two result sets: the requested page of
                // roles, then a single-cell table holding the total row count for the grid's
                // pager.
                var dataSet = await DbHelper.GetDataSet("sp_GetAllAdminRoleList", CommandType.StoredProcedure, parameters, ConnectionString);
                // A first table with zero rows still counts as success (an empty page with its
                // total); 404 is returned only when no tables come back at all.
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    // Extract paged data
                    perksData.AdminRoleList = GlobalCode.ConvertToList<Library.ViewModels.AdminManageRole.AdminManageRoleViewModel.AdminRoleListModel>(dataSet.Tables[0]).ToList();
                    // Reads row 0, column 0 of the second table; if the procedure returns only one
                    // table, this throws and the catch below turns it into a 500.
                    perksData.Total = Convert.ToInt32(dataSet.Tables[1].Rows[0][0]);
                    response.Data = perksData;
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
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Get Admin Role by Id 
        /// </summary> 
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> GetAdminRoleByIdAsync(int id)
        {
            var response = new ResponseViewModel();
            try
            {
                var AdminRoleData = new Library.ViewModels.AdminManageRole.AdminManageRoleViewModel.AdminRoleModel();
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@Id", id)
                };
                var dataSet = await DbHelper.GetDataSet("sp_GetAdminRoleById", CommandType.StoredProcedure, parameters, ConnectionString);

                // Not-found covers three cases: no DataSet, no tables, or an empty first table;
                // each of them gives 404.
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    // Map AdminRole
                    AdminRoleData = GlobalCode.ConvertToList<Library.ViewModels.AdminManageRole.AdminManageRoleViewModel.AdminRoleModel>(dataSet.Tables[0]).FirstOrDefault();

                    // Map PermissionModel
                    if (dataSet.Tables.Count > 1 && dataSet.Tables[1].Rows.Count > 0)
                    {
                        var permissions = GlobalCode.ConvertToList<Library.ViewModels.AdminManageRole.AdminManageRoleViewModel.AdminMenuRolePermissionModel>(dataSet.Tables[1]).ToList();
                        AdminRoleData.PermissionModel = permissions;
                    }

                    response.Status = true;
                    response.Code = 200;
                    response.Data = AdminRoleData;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.RoleText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.RoleText);
                }

            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Add admin role
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> AddAdminRoleAsync(Library.ViewModels.AdminManageRole.AddAdminRoleModel model)
        {
            var response = new ResponseViewModel();
            try
            {
                // Receives the value from the procedure's RETURN statement, which the result
                // mapping below relies on.
                var returnValue = new SqlParameter
                {
                    Direction = ParameterDirection.ReturnValue,
                    SqlDbType = SqlDbType.Int
                };
                // The permission list becomes a DataTable for the dbo.AdminRolePermissionType
                // table-valued parameter; SQL Server matches its columns to the type's columns by
                // position, so column order matters.
                var permissionsTable = DbHelper.ToDataTable(model.Permissions);
                var baseParams = new[]
               {
               new SqlParameter("@RoleName", model.RoleName),
               new SqlParameter("@Description", (object)model.Description ?? DBNull.Value),
               new SqlParameter("@CreatedBy", model.CreatedBy),
               new SqlParameter("@Permissions", permissionsTable)
               {
                 SqlDbType = SqlDbType.Structured,
                 TypeName = "dbo.AdminRolePermissionType"
               }
               };

                // The return-value parameter is appended to the input parameters so ADO.NET can
                // fill it after execution.
                var parameters = baseParams.Concat(new[] { returnValue }).ToArray();
                DbHelper.ExecuteNonQuery("sp_AddAdminRole", CommandType.StoredProcedure, parameters, ConnectionString);

                // Read only after ExecuteNonQuery returns, since ADO.NET fills return-value
                // parameters only when the command completes.
                int result = (int)returnValue.Value;

                // Procedure contract: 0 means the role already exists (409), 1 means it was
                // inserted (200), and any other value maps to 500 with the unexpected-error
                // message.
                if (result == 0)
                {
                    response.Status = false;
                    response.Code = 409;
                    response.Message = string.Format(CommonResources.AlreadyExist, CommonResources.RoleText);
                }
                else if (result == 1)
                {
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.AddedSuccessfully, CommonResources.RoleText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.UnexpectedErrorMessage;
                }
            }
            catch (Exception)
            {
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
                response.Status = false;
            }
            return response;
        }

        /// <summary>
        /// Update admin role
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> UpdateAdminRoleAsync(Library.ViewModels.AdminManageRole.UpdateAdminRoleModel model)
        {
            var response = new ResponseViewModel();
            try
            {
                // Unlike add and delete, update reads its result from an OUTPUT parameter named
                // @ReturnCode, so the procedure must declare that parameter.
                var returnParam = new SqlParameter("@ReturnCode", SqlDbType.Int) { Direction = ParameterDirection.Output };
                // Converted the same way as in AddAdminRoleAsync, so it must fit the same
                // dbo.AdminRolePermissionType column layout.
                var permissionsTable = DbHelper.ToDataTable(model.Permissions);
                var parameters = new SqlParameter[]
                {
                new SqlParameter("@Id",model.Id),
                new SqlParameter("@RoleName", model.RoleName),
                new SqlParameter("@Description", (object)model.Description ?? DBNull.Value),
                new SqlParameter("@UpdatedBy", model.UpdatedBy),
                new SqlParameter("@Permissions", permissionsTable)
                {
                SqlDbType = SqlDbType.Structured,
                TypeName = "dbo.AdminRolePermissionType"
                },
                returnParam

                };

                DbHelper.ExecuteNonQuery("sp_UpdateAdminRole", CommandType.StoredProcedure, parameters, ConnectionString);

                // If the procedure leaves @ReturnCode NULL, this cast throws and the catch block
                // returns 500 with the generic message.
                int result = (int)returnParam.Value;

                // Only 1 counts as success; every other value, 0 included, gives 500 with the
                // unexpected-error message, because there is no conflict branch as in add.
                if (result == 1)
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
            catch (Exception)
            {
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
                response.Status = false;
            }
            return response;
        }

        /// <summary>
        /// Delete admin role
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="UpdatedBy"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> DeleteAdminRoleAsync(int Id, Guid UpdatedBy)
        {
            var response = new ResponseViewModel();
            try
            {
                var returnValue = new SqlParameter
                {
                    Direction = ParameterDirection.ReturnValue,
                    SqlDbType = SqlDbType.Int
                };

                // The two inputs are collected in a list and the return-value parameter is
                // appended, giving the array that DbHelper expects.
                var parameters = new List<SqlParameter>
                {
                 new SqlParameter("@Id",Id),
                 new SqlParameter("@UpdatedBy", UpdatedBy)
                }.Concat(new[] { returnValue })
                 .ToArray();
                DbHelper.ExecuteNonQuery("sp_DeleteAdminRole", CommandType.StoredProcedure, parameters, ConnectionString);
                int result = (int)returnValue.Value;

                // 0 means the procedure refused the delete (400 with the RoleNotDelete message), 1
                // means the role was deleted (200), and anything else maps to 500.
                if (result == 0)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = string.Format(CommonResources.RoleNotDelete, CommonResources.RoleText);
                }
                else if (result == 1)
                {
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.deletedSuccessfully, CommonResources.RoleText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.UnexpectedErrorMessage;
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Getting List of AdminMenu
        /// </summary>
        /// <returns></returns>
        public async Task<ResponseViewModel> GetAllAdminMenuAsync()
        {
            var response = new ResponseViewModel();
            try
            {
                // The procedure takes no inputs, so null is passed instead of a parameter array.
                var dataSet = await DbHelper.GetDataSet("sp_GetAllAdminMenu", CommandType.StoredProcedure, null, ConnectionString);
                var adminMenuData = new Library.ViewModels.AdminManageRole.AdminManageRoleViewModel.AdminMenuResponseModel();
                // Only the first table is mapped; as with the role list, an empty menu table still
                // returns 200 with an empty list.
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    // Extract Menu List
                    adminMenuData.AdminMenuList = GlobalCode.ConvertToList<Library.ViewModels.AdminManageRole.AdminManageRoleViewModel.AdminMenuListModel>(dataSet.Tables[0]).ToList();
                    response.Data = adminMenuData;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.MenuText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    // The not-found message is formatted with RoleText, which is the same resource
                    // the role methods use.
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.RoleText);
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        #endregion
    }
}
