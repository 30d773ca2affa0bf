/*
 * Runs the agency-lead stored procedures against the DefaultConnection database and turns each
 * result into a ResponseViewModel. The grid and the export both build their filter and sort
 * strings through GridQuery.For with the same module type, so a given request selects rows the
 * same way in both. Only the grid adds paging and reads a total from a second result set. Status
 * change and deletion share Change, which judges the outcome by the procedure's return value. Each
 * database call sits inside a try that turns any exception into a 500 response.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Quadanix.Interface.Repository.AdminAgenciesLeadRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Agency;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using System.Data;

namespace Quadanix.Repository.AdminAgenciesLeadRepository
{
    /// <summary>
    /// Agencies proposed to the platform (by administrators, clients or caregivers): the grid and
    /// export, one lead, new leads, their status, and deletion.
    /// </summary>
    public class AdminAgenciesLeadRepository : IAdminAgenciesLeadRepository
    {
        private readonly string ConnectionString;

        public AdminAgenciesLeadRepository(IConfiguration configuration)
        {
            // Reads the connection string once, so a missing DefaultConnection entry fails
            // construction rather than the first query.
            ConnectionString = configuration.GetConnectionString("DefaultConnection")
                           ?? throw new NullReferenceException("ConnectionString");
        }

        /// <summary>
        /// Shared failure response: code 500 with the generic message, returned by every catch
        /// block in this class.
        /// </summary>
        private static ResponseViewModel Failed() => new() { Status = false, Code = 500, Message = CommonResources.SomethingWentWrongErrorMsg };

        /// <summary>
        /// A 404 naming the agency, used when a lead id finds no row or when Change gets any return
        /// code other than 1.
        /// </summary>
        private static ResponseViewModel NotFound() => new() { Status = false, Code = 404, Message = string.Format(CommonResources.NotFound, CommonResources.AgencyText) };

        public async Task<ResponseViewModel> GetAllAgenciesLeadListAsync(GridRequestFilterModel requestModel)
        {
            try
            {
                // Turns the grid request's filters and sort into the two strings the procedure
                // takes; the export uses the same module type, so a request yields matching
                // strings in both.
                var (filters, sortOrder) = GridQuery.For(requestModel, ModuleType.AdminAgenciesLeads);
                // Page and page size pass through from the Kendo request. A null CustomSearch is
                // sent as DBNull, because a parameter whose value is null is not sent as SQL NULL.
                SqlParameter[] parameters =
                {
                    new SqlParameter("@PageNumber", requestModel.KendoDataSourceRequest.Page),
                    new SqlParameter("@PageSize", requestModel.KendoDataSourceRequest.PageSize),
                    new SqlParameter("@CustomSearch", requestModel.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@Filters", filters),
                    new SqlParameter("@SortOrder", sortOrder),
                };
                // Expects two result sets: the page's rows, then a single cell holding the count
                // of all matching rows.
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetAllAgenciesLeadList", CommandType.StoredProcedure, parameters, ConnectionString);
                // Total is the first cell of the second table. If that table has no row, the
                // indexer throws and the catch returns the 500 response.
                return new ResponseViewModel
                {
                    Data = new AdminAgenciesLeadDataModel
                    {
                        AgenciesLeadList = GlobalCode.ConvertToList<AdminAgenciesLeadViewModel>(dataSet.Tables[0]),
                        Total = Convert.ToInt32(dataSet.Tables[1].Rows[0][0])
                    },
                    Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.AgencyText)
                };
            }
            catch (Exception)
            {
                return Failed();
            }
        }

        public async Task<ResponseViewModel> GetAgencyLeadByIdAsync(Guid id)
        {
            try
            {
                // The lead id is the only parameter.
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetAgencyLeadById", CommandType.StoredProcedure, new[] { new SqlParameter("@Id", id) }, ConnectionString);
                // Only the first row is used; an empty first table yields null.
                var lead = GlobalCode.ConvertToList<AdminAgenciesLeadViewModel>(dataSet.Tables[0]).FirstOrDefault();
                // Null becomes a 404; otherwise the lead itself is the Data.
                return lead == null ? NotFound() : new ResponseViewModel { Data = lead, Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.AgencyText) };
            }
            catch (Exception)
            {
                return Failed();
            }
        }

        public async Task<ResponseViewModel> CreateAgencyLeadAsync(CreateAgencyLeadModel model, Guid createdBy)
        {
            try
            {
                // Every optional field maps null to DBNull, while createdBy is always sent.
                SqlParameter[] parameters =
                {
                    new SqlParameter("@AgencyName", model.AgencyName ?? (object)DBNull.Value),
                    new SqlParameter("@Email", model.Email ?? (object)DBNull.Value),
                    new SqlParameter("@Phone", model.Phone ?? (object)DBNull.Value),
                    new SqlParameter("@AlternatePhone", model.AlternatePhone ?? (object)DBNull.Value),
                    new SqlParameter("@Address", model.Address ?? (object)DBNull.Value),
                    new SqlParameter("@City", model.City ?? (object)DBNull.Value),
                    new SqlParameter("@StateId", model.StateId ?? (object)DBNull.Value),
                    new SqlParameter("@ZipCode", model.ZipCode ?? (object)DBNull.Value),
                    new SqlParameter("@CreatedBy", createdBy),
                };
                // GetDataTable returns the table directly. Its first row carries a Result code
                // and, on success, the new AgencyLeadId.
                DataTable result = DbHelper.GetDataTable("sp_AdminCreateAgencyLead", CommandType.StoredProcedure, parameters, ConnectionString);
                // A negative Result is read as a duplicate email and answered with 409; zero or
                // positive counts as created. With no rows, Rows[0] throws and the catch gives
                // 500.
                if (result.Rows[0].Field<int>("Result") < 0)
                    return new ResponseViewModel { Status = false, Code = 409, Message = string.Format(CommonResources.AlreadyExist, CommonResources.EmailText) };
                // Only the new id is returned, wrapped in an anonymous object as AgencyLeadId.
                return new ResponseViewModel
                {
                    Data = new { AgencyLeadId = result.Rows[0].Field<Guid>("AgencyLeadId") },
                    Message = string.Format(CommonResources.AddedSuccessfully, CommonResources.AgencyText)
                };
            }
            catch (Exception)
            {
                return Failed();
            }
        }

        /// <summary>
        /// Status change and deletion both run sp_UpdateAgencyLeadStatus through Change; only the
        /// status argument differs.
        /// </summary>
        public Task<ResponseViewModel> UpdateAgenciesLeadStatusAsync(UpdateAgencyLeadStatusModel model, Guid updatedBy) =>
            Change("sp_UpdateAgencyLeadStatus", model.Id, model.LeadStatus, updatedBy, CommonResources.StatusUpdatedSuccessfully);

        public Task<ResponseViewModel> DeleteAgencyLeadAsync(Guid Id, Guid deletedBy) =>
            Change("sp_UpdateAgencyLeadStatus", Id, null, deletedBy, CommonResources.deletedSuccessfully);

        /// <summary>
        /// Sets the lead's status, or with no status deletes it; the procedure returns 1, or -1
        /// when there is no such lead.
        /// </summary>
        private async Task<ResponseViewModel> Change(string procedure, Guid id, byte? leadStatus, Guid updatedBy, string message)
        {
            try
            {
                // The return-value parameter has no name; once the call finishes it holds the
                // procedure's RETURN value.
                var returnCode = new SqlParameter { Direction = ParameterDirection.ReturnValue, SqlDbType = SqlDbType.Int };
                SqlParameter[] parameters =
                {
                    new SqlParameter("@Id", id),
                    new SqlParameter("@LeadStatus", leadStatus ?? (object)DBNull.Value),
                    new SqlParameter("@UpdatedBy", updatedBy),
                    returnCode
                };
                // returnCode is filled only after the procedure completes, so it is read on the
                // next line, not before.
                DbHelper.ExecuteNonQuery(procedure, CommandType.StoredProcedure, parameters, ConnectionString);
                // Only 1 counts as success. Example: an unknown id returns -1, so the caller gets
                // the 404 agency not-found message. On success the given message is formatted with
                // the agency text.
                return (int)returnCode.Value == 1 ? new ResponseViewModel { Message = string.Format(message, CommonResources.AgencyText) } : NotFound();
            }
            catch (Exception)
            {
                return Failed();
            }
        }

        public async Task<ResponseViewModel> ExportAgencyLeadDataAsync(GridRequestFilterModel request)
        {
            try
            {
                // Same filter and sort strings as the grid, but no page number or size is sent.
                var (filters, sortOrder) = GridQuery.For(request, ModuleType.AdminAgenciesLeads);
                SqlParameter[] parameters =
                {
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@Filters", filters),
                    new SqlParameter("@SortOrder", sortOrder),
                };
                DataSet dataSet = await DbHelper.GetDataSet("sp_ExportAgencyLeadData", CommandType.StoredProcedure, parameters, ConnectionString);
                // Only the first result set is used; it becomes one worksheet named Agency Leads,
                // returned as bytes under the file name AgencyLeads.xlsx.
                return new ResponseViewModel
                {
                    Data = new ExportExcelData { fileByte = ExcelHelper.GenerateExcelFile(dataSet.Tables[0], "Agency Leads"), fileName = "AgencyLeads.xlsx" },
                    Message = string.Format(CommonResources.ExportSuccessfully, CommonResources.AgencyText)
                };
            }
            catch (Exception)
            {
                return Failed();
            }
        }
    }
}
