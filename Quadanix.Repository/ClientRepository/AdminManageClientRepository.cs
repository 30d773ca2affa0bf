/*
 * Backs the admin client screens with a paged client list, a client status change and an Excel
 * export of the client list. Each public method builds SqlParameters, runs one stored procedure
 * through DbHelper.GetDataSet on the connection string read at construction, and maps the returned
 * tables into a ResponseViewModel with Status, Code and Message. The list and the export build
 * their filter and sort text the same way from a GridBinder. The status change first lets the
 * procedure update the client, then uses the injected notification repository to store and push
 * messages about the change. Exceptions inside each method are caught and returned as a 500
 * response rather than rethrown.
 */
using Kendo.Mvc.Extensions;
using ClosedXML.Excel;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;
using Microsoft.Extensions.Configuration;
using global::Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.Resources;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Stripe;
using Stripe.V2.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static Quadanix.DataLayer.QuadanixContext.QuadanixContext;

namespace Quadanix.Repository.ClientRepository
{
    /// <summary>
    /// Holds no state between calls other than the injected services and the connection string, so
    /// each method works on its request alone.
    /// </summary>
    public class AdminManageClientRepository : IAdminManageClientRepository
    {
        /// <summary>
        /// Raw ADO.NET connection string passed to every DbHelper call; the injected EF context is
        /// kept alongside it but the shown methods go through stored procedures.
        /// </summary>
        private readonly string _connectionString;
        private readonly ILogger<AdminManageClientRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly INotificationRepository _notificationRepository;

        public AdminManageClientRepository(ILogger<AdminManageClientRepository> logger, IConfiguration configuration, ICommonRepository commonRepository, QuadanixContext context, INotificationRepository notificationRepository)
        {
            _logger = logger;
            _context = context;
            // A missing "DefaultConnection" entry throws during construction, so a repository
            // instance always has a non-null connection string.
            _connectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException(nameof(_connectionString));
            _notificationRepository = notificationRepository;
        }

        #region Get Client List
        /// <summary>
        /// Returns one page of clients plus the total count for the grid, built from the Kendo
        /// request's paging, filters and sort and the free-text CustomSearch.
        /// </summary>
        public async Task<ResponseViewModel> GetClientListAsync(CommonSettingsModel.GridRequestFilterModel request)
        {
            ResponseViewModel response = new();
            try
            {
                // GridBinder turns the Kendo filters into one descriptor string for the
                // procedure's @Filters parameter, and exposes the chosen sort column and
                // direction.
                GridBinder gridBinder = new(request.KendoDataSourceRequest, ModuleType.AdminClient);
                string filterDiscriptor = gridBinder.GetFilterDescriptor();
                // Stays empty when the grid has no sort column; otherwise it becomes "Member
                // Direction", the member and direction joined by one space.
                string sortOrder = string.Empty;
                if (gridBinder.SortInfo.Member.HasValue())
                {
                    sortOrder = $"{gridBinder.SortInfo.Member} {gridBinder.SortInfo.Direction}";
                }

                // Page and PageSize come straight from the Kendo request. A null search or filter
                // is sent as DBNull, but sortOrder is never null, so an unsorted request sends an
                // empty string.
                SqlParameter[] spParameter =
                {
                    new SqlParameter("@PageNumber", request.KendoDataSourceRequest.Page),
                    new SqlParameter("@PageSize", request.KendoDataSourceRequest.PageSize),
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? ((object)DBNull.Value)),
                    new SqlParameter("@Filters", filterDiscriptor ?? ((object)DBNull.Value)),
                    new SqlParameter("@SortOrder", sortOrder ?? ((object)DBNull.Value))
                };
                AdminClientDataModel clientData = new();
                // The procedure is expected to return two tables: the page rows first, then a
                // single cell holding the total row count.
                DataSet? ds = await DbHelper.GetDataSet("[sp_GetAllClientListForAdmin]", CommandType.StoredProcedure, spParameter, _connectionString);
                // Only a null DataSet or one with no tables gives 404; an empty first table still
                // yields 200 with an empty list.
                if (ds != null && ds.Tables.Count > 0)
                {
                    clientData.ClientList = GlobalCode.ConvertToList<AdminClientListViewModel>(ds.Tables[0]).ToList();
                    // Tables[1] is read without a count check, so a result with only one table
                    // throws here and the caller gets the 500 response from the catch.
                    clientData.Total = Convert.ToInt32(ds.Tables[1].Rows[0][0]);

                    response.Data = clientData;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.ClientText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("AdminManageClientRepository : GetClientListAsync : " + ex.Message);
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        #endregion

        #region UpdateAdminClientStatusAsync
        /// <summary>
        /// Sets a client's status through the procedure and, when the client becomes inactive,
        /// notifies the agency admin, each affected caregiver and the client.
        /// </summary>
        public async Task<ResponseViewModel> UpdateAdminClientStatusAsync(MasterStatusModel.UpdateStatusModel model, Guid UpdatedBy)
        {
            ResponseViewModel response = new();
            try
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@ClientId", model.Id),
                    new SqlParameter("@Status", model.Status),
                    new SqlParameter("@UpdatedBy", UpdatedBy)
                };
                // The procedure both performs the update and returns the data the notifications
                // need, so no second query is made.
                var result = await DbHelper.GetDataSet("[sp_UpdateClientStatus]", CommandType.StoredProcedure, parameters, _connectionString);
                if (result == null || result.Tables.Count == 0)
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                    return response;
                }
                // The first row of the first table carries ReturnCode: 1 means updated, -1 means
                // the client was not found, anything else is treated as unexpected. A first table
                // with no rows throws here and ends in the 500 path.
                int returnCode = result.Tables[0].Rows[0].Field<int>("ReturnCode");

                // Notifications run only after a successful update to Inactive; any other status,
                // or a failed update, skips straight to building the response.
                if (returnCode == 1 && model.Status == (int)Status.Inactive)
                {
                    // A missing agency admin id becomes Guid.Empty, so the admin notification is
                    // still written, addressed to the empty id.
                    Guid AgencyAdminId = result.Tables[0].Rows[0].Field<Guid?>("AgencyAdminId") ?? Guid.Empty;
                    string clientName = result.Tables[0].Rows[0].Field<string>("clientName") ?? string.Empty;
                    // Stored as notification type 2 for the agency admin and linked to the
                    // "/clients" screen; this happens whether or not any meetings were cancelled.
                    await _notificationRepository.AddNotification(new NotificationRequest
                    {
                        NotificationType = 2,
                        Title = NotificationMessageResources.AssociatedClientInactivated,
                        Message = string.Format(NotificationMessageResources.ClientInactiveAgency, clientName),
                        CreatedBy = UpdatedBy,
                        UserId = AgencyAdminId,
                        ScreenNavigation = "/clients",
                        IsCreatedByMe = "false"
                    });
                    if (result.Tables[1].Rows.Count > 0)
                    {
                        // Every row of the second result table names one caregiver with a meeting
                        // that was cancelled. Each caregiver gets a stored notification and then a
                        // push message, one caregiver after another.
                        foreach (var x in result.Tables[1].AsEnumerable())
                        {
                            var caregiverid = x.Field<Guid>("CaregiverId");
                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = 1,
                                Title = NotificationMessageResources.MeetingCancel,
                                Message = NotificationMessageResources.MultipleMeetingCancel,
                                CreatedBy = UpdatedBy,
                                UserId = caregiverid,
                                ScreenNavigation = null,
                                IsCreatedByMe = "false"
                            });
                            // Push payload for one caregiver; it carries no meeting id because a
                            // single message covers every cancelled meeting of that caregiver.
                            FcmNotification fcmStaffNotification = new FcmNotification
                            {
                                Data = new NotificationParameters
                                {
                                    ScreenNavigation = null,
                                    MeetingId = null,
                                    IsCreatedByMe = "false"
                                },
                                Notification = new NotificationMsgModel
                                {
                                    Title = NotificationMessageResources.MeetingCancel,
                                    Body = NotificationMessageResources.MeetingCancelled,
                                }
                            };
                            await _notificationRepository.SendNotification(caregiverid, fcmStaffNotification, 1, 1);
                        }

                        // After the caregiver loop, the client itself (model.Id) gets one summary
                        // notification and one push, and only when at least one caregiver row
                        // exists.
                        await _notificationRepository.AddNotification(new NotificationRequest
                        {
                            NotificationType = 1,
                            Title = NotificationMessageResources.MeetingCancel,
                            Message = NotificationMessageResources.MultipleMeetingCancel,
                            CreatedBy = UpdatedBy,
                            UserId = model.Id,
                            ScreenNavigation = null,
                            IsCreatedByMe = "false"
                        });
                        FcmNotification fcm = new FcmNotification
                        {
                            Data = new NotificationParameters
                            {
                                ScreenNavigation = null,
                                MeetingId = null,
                                IsCreatedByMe = "false"
                            },
                            Notification = new NotificationMsgModel
                            {
                                Title = NotificationMessageResources.MeetingCancel,
                                Body = NotificationMessageResources.MultipleMeetingCancel,
                            }
                        };
                        await _notificationRepository.SendNotification(model.Id, fcm, 1, 2);
                    }
                }

                // Notification calls are awaited one by one before this mapping, so an exception
                // from any of them lands in the catch and returns 500 even though the procedure
                // already returned 1.
                switch (returnCode)
                {
                    case -1:
                        response.Status = false;
                        response.Code = 400;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                        break;
                    case 1:
                        response.Status = true;
                        response.Code = 200;
                        // A status value of 2 is reported as a delete and any other value as a
                        // status change; for example Status 2 with ReturnCode 1 gives the "deleted
                        // successfully" message.
                        response.Message = model.Status == 2? string.Format(CommonResources.deletedSuccessfully, CommonResources.ClientText) : string.Format(CommonResources.StatusUpdatedSuccessfully, CommonResources.ClientText);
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
                _logger.LogError("AdminManageClientRepository : UpdateAdminClientStatusAsync : " + ex.Message);
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        #endregion

        #region
        /// <summary>
        /// Exports every client that matches the grid's search, filters and sort to an .xlsx file,
        /// returned as raw bytes with a fixed file name.
        /// </summary>
        public async Task<ResponseViewModel> ExportClientDataAsync(CommonSettingsModel.GridRequestFilterModel request)
        {
            ResponseViewModel response = new();
            try
            {
                GridBinder gridBinder = new(request.KendoDataSourceRequest, ModuleType.AdminClient);
                string filterDiscriptor = gridBinder.GetFilterDescriptor();
                string sortOrder = string.Empty;
                if (gridBinder.SortInfo.Member.HasValue())
                {
                    sortOrder = $"{gridBinder.SortInfo.Member} {gridBinder.SortInfo.Direction}";
                }

                // Unlike the list query there is no page number or size, so the procedure returns
                // the whole filtered set in one table.
                SqlParameter[] spParameter =
                {
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? ((object)DBNull.Value)),
                    new SqlParameter("@Filters", filterDiscriptor ?? ((object)DBNull.Value)),
                    new SqlParameter("@SortOrder", sortOrder ?? ((object)DBNull.Value))
                };
                DataSet? ds = await DbHelper.GetDataSet("sp_ExportAdminClientData", CommandType.StoredProcedure, spParameter, _connectionString);
                // As with the list, only a missing DataSet or zero tables gives 404; an empty
                // first table still produces a workbook.
                if (ds != null && ds.Tables.Count > 0)
                {
                    var result = ds.Tables[0];
                    string sheettitle = "Client Data";
                    // ExcelHelper turns the first table into workbook bytes, with "Client Data" as
                    // the sheet title.
                    byte[] fileBytes = ExcelHelper.GenerateExcelFile(result, sheettitle);
                    string fileName = "AdminClientData.xlsx";
                    string base64String = Convert.ToBase64String(fileBytes);
                    // The response carries the raw bytes and the file name.
                    ExportExcelData data = new ExportExcelData
                    {
                        fileByte = fileBytes,
                        fileName = fileName
                    };
                    response.Data = data;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = CommonResources.Clientdataexportedsuccessfully;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = CommonResources.Nodatfoundtoexport;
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
